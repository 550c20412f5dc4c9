<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<ValviNix:ValviNixPost runat="server" PostMode="Post" />
<ValviNix:ValviNixFooter runat="server" />
