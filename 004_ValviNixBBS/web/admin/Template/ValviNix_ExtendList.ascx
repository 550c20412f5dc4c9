<%@ Control Language="C#" %>
<h3>扩展插件 <a href="ValviNix_Extend.aspx?ActionType=Add">添加插件菜单</a> <a href="ValviNix_Extend.aspx?ActionType=ClassOrders">一级菜单排序</a></h3>
<table>
<tr><th>名称</th><th>地址</th><th>操作</th></tr>
<asp:Repeater id="ValviNixExtendList" runat="server"><ItemTemplate>
<tr><td><%# Eval("ExtendPic") %> <%# Eval("ExtendName") %></td><td><%# Eval("ExtendUrl") %></td>
<td><%# Eval("Action") %><a href="ValviNix_Extend.aspx?ActionType=Add&amp;ExtendID=<%# Eval("ParentID").ToString() == "0" ? Eval("ExtendID") : Eval("ParentID") %>">添加子菜单</a> | <a href="ValviNix_Extend.aspx?ActionType=Edit&amp;ExtendID=<%# Eval("ExtendID") %>">编辑</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
