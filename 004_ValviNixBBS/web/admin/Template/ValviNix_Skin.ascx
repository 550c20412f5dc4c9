<%@ Control Language="C#" %>
<h3>模板管理 <a href="ValviNix_Skin.aspx">模板列表</a> <a href="ValviNix_Skin.aspx?ActionType=Edit">模板页面</a></h3>
