<%@ Control Language="C#" %>
<div class="foot">ValviNixBBS 后台管理</div>
