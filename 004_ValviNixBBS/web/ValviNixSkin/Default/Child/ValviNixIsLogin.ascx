<%@ Control Language="C#" %>
<div class="box">欢迎回来。<a href="ValviNixUserModify.aspx">修改资料</a> | <a href="ValviNixSmsList.aspx?Action=InBox">短消息</a> | <a href="ValviNixBBS.aspx?Action=Logout">退出</a></div>
