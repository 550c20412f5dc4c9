<%@ Page Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><Admin:ValviNix_BBS runat="server" SkinFileName="ValviNix_BBS.ascx" /><Admin:ValviNix_Header runat="server" />
<Admin:ValviNix_Data runat="server" /><Admin:ValviNix_DataBackUp runat="server" /><Admin:ValviNix_DataRestore runat="server" /><Admin:ValviNix_DataCompress runat="server" />
<Admin:ValviNix_DataList runat="server" /><Admin:ValviNix_SpaceSize runat="server" DataBase="Database/" /><Admin:ValviNix_Footer runat="server" /></form></body></html>
