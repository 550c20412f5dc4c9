<%@ Page Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>ValviNixBBS</title></head>
<body><form runat="server"><ValviNix:ValviNixBBS runat="server" PageName="ValviNixRecycle" /></form></body></html>
