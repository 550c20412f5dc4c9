<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<div class="notice"><ValviNix:ValviNixShowNotice runat="server" /></div>
<ValviNix:ValviNixManager runat="server" />
<ValviNix:ValviNixLogin runat="server" ControlType="Quick" SkinFileName="ValviNixQuickLogin.ascx" />
<ValviNix:ValviNixIsLogin runat="server" />
<ValviNix:ValviNixNotLogin runat="server" />
<ValviNix:ValviNixForumGroups runat="server" />
<div class="box"><ValviNix:ValviNixOnline runat="server" /><ValviNix:ValviNixShowOnline runat="server" /></div>
<div class="box"><ValviNix:ValviNixSystemInfo runat="server" /></div>
<div class="box">友情链接：<ValviNix:ValviNixLink runat="server" /></div>
<div class="box"><ValviNix:ValviNixBrowser runat="server" /></div>
<ValviNix:ValviNixFooter runat="server" />
