<%@ Control Language="C#" %>
<h3>管理员 <a href="ValviNix_Admin.aspx?ActionType=Add">添加管理员</a></h3>
<table>
<tr><th>ID</th><th>名称</th><th>最后登陆</th><th>IP</th><th>锁定</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_AdminList" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem, "AdminID") %></td><td><%# DataBinder.Eval(Container.DataItem, "AdminName") %></td><td><%# DataBinder.Eval(Container.DataItem, "LastLogin") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "AdminLastIP") %></td><td><%# DataBinder.Eval(Container.DataItem, "IsLocked") %></td>
<td><a href="ValviNix_Admin.aspx?ActionType=Edit&amp;AdminID=<%# DataBinder.Eval(Container.DataItem, "AdminID") %>">编辑</a> <a href="ValviNix_Admin.aspx?ActionType=Set&amp;AdminID=<%# DataBinder.Eval(Container.DataItem, "AdminID") %>">权限</a> <a href="ValviNix_Admin.aspx?ActionType=Del&amp;AdminID=<%# DataBinder.Eval(Container.DataItem, "AdminID") %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
