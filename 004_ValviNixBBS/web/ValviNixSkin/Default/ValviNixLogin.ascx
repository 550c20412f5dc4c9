<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<ValviNix:ValviNixLogin runat="server" ControlType="Nomal" />
<ValviNix:ValviNixFooter runat="server" />
