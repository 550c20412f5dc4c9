<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<ValviNix:ValviNixCss runat="server" />
<ValviNix:ValviNixReadNotice runat="server" />
