<%@ Control Language="C#" %>
<h3>版面管理 <a href="ValviNix_Forum.aspx?ActionType=Add">添加分类</a> <a href="ValviNix_Forum.aspx?ActionType=ClassOrders">分类排序</a> <a href="ValviNix_ForumUnion.aspx">合并版面</a> <a href="ValviNix_Update.aspx">更新论坛数据</a></h3>
<table>
<asp:Repeater id="ValviNixForumClass" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><img src="<%# DataBinder.Eval(Container.DataItem, "ForumPic") %>" alt="" /> <b><%# DataBinder.Eval(Container.DataItem, "ForumName") %></b><%# DataBinder.Eval(Container.DataItem, "ForumChild") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "ForumAction_Top") %><br /><%# DataBinder.Eval(Container.DataItem, "ForumAction_Bottom") %></td></tr>
<asp:Repeater id="ValviNixForumChild" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem, "ForumIndent") %><img src="<%# DataBinder.Eval(Container.DataItem, "ForumPic") %>" alt="" /> <%# DataBinder.Eval(Container.DataItem, "ForumName") %><%# DataBinder.Eval(Container.DataItem, "ForumChild") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "ForumAction_Top") %><br /><%# DataBinder.Eval(Container.DataItem, "ForumAction_Bottom") %></td></tr>
</ItemTemplate></asp:Repeater>
</ItemTemplate></asp:Repeater>
</table>
