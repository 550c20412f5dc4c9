<%@ Page Language="C#" AutoEventWireup="false" Inherits="ValviNix.BBS.ValviNixShowError" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>论坛错误</title></head>
<body><h3>论坛错误</h3><asp:Label id="ErrMessages" runat="server" /><p><a href="ValviNixBBS.aspx">返回论坛首页</a></p></body></html>
