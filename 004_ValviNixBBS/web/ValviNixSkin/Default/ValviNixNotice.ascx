<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<ValviNix:ValviNixNotice runat="server" />
<ValviNix:ValviNixNoticeList runat="server" />
<ValviNix:ValviNixFooter runat="server" />
