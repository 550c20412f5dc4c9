<%@ Control Language="C#" %>
<div class="head"><b><%= ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[0,0] %> 后台管理</b>
<a href="ValviNix_Index.aspx?Action=ValviNix_Main" target="main">管理首页</a> | <a href="../ValviNixBBS.aspx" target="_blank">论坛首页</a> | <a href="../ValviNixBBS.aspx?Action=Logout" target="_top">退出</a></div>
