<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<ValviNix:ValviNixShowPost runat="server" EditPost="编辑" DeletePost="删除" CopyPost="复制" BestPost="精华" LockPost="屏蔽" ActionSeparator=" | " />
<ValviNix:ValviNixPost runat="server" PostMode="Quick" SkinFileName="ValviNixQuickPost.ascx" />
<div class="box"><ValviNix:ValviNixOnline runat="server" /></div>
<ValviNix:ValviNixFooter runat="server" />
