<%@ Control Language="C#" %>
<div class="box">您还没有登陆。<a href="ValviNixNewUser.aspx">注册</a> | <a href="ValviNixLostPass.aspx">忘记密码</a></div>
