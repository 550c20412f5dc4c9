<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<ValviNix:ValviNixCss runat="server" />
<ValviNix:ValviNixUpLoad runat="server" Mode="Face" FilePath="UpLoadFace/" />
