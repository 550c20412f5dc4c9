<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<div class="notice"><ValviNix:ValviNixShowNotice runat="server" /></div>
<ValviNix:ValviNixManager runat="server" />
<ValviNix:ValviNixForumGroups runat="server" />
<ValviNix:ValviNixShowDissertation runat="server" />
<ValviNix:ValviNixTopicList runat="server" />
<div class="box"><ValviNix:ValviNixOnline runat="server" /><ValviNix:ValviNixShowOnline runat="server" /></div>
<ValviNix:ValviNixFooter runat="server" />
