<%@ Control Language="C#" %>
<div class="head"><b><%= ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[0,0] %> 后台管理</b>
<a href="ValviNix_Index.aspx" target="_top">管理首页</a> | <a href="../ValviNixBBS.aspx" target="_top">论坛首页</a></div>
