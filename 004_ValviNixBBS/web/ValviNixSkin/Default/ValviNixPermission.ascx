<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<ValviNix:ValviNixPermission runat="server" />
<ValviNix:ValviNixFooter runat="server" />
