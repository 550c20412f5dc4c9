<%@ Control Language="C#" %>
<h3>用户组 <a href="ValviNix_UserGroup.aspx?ActionType=Add">添加用户组</a> <a href="ValviNix_UserGrade.aspx">用户等级</a></h3>
<table>
<tr><th>ID</th><th>用户组</th><th>图片</th><th>用户数</th><th>操作</th></tr>
<asp:Repeater id="ValviNixUserGroups" runat="server"><ItemTemplate>
<tr><td><%# Eval("UserGroupID") %></td><td><%# Eval("UserGroupName") %></td><td><%# Eval("UserGroupPic") %></td><td><%# Eval("UserCount") %></td>
<td><a href="ValviNix_UserGroup.aspx?ActionType=Edit&amp;UserGroupID=<%# Eval("UserGroupID") %>&amp;UserGroupName=<%# HttpUtility.UrlEncode((string)Eval("UserGroupName")) %>&amp;UserGroupPic=<%# HttpUtility.UrlEncode((string)Eval("UserGroupPic")) %>">编辑权限</a><%# Eval("UserGradePic") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
