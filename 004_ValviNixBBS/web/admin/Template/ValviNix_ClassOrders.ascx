<%@ Control Language="C#" %>
<h3>分类排序</h3>
<table>
<tr><th>分类</th><th>序号</th></tr>
<asp:Repeater id="ValviNix_ClassOrders" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem, "ForumName") %></td><td><input type="text" name="ClassOrders" size="4" value="<%# Container.ItemIndex + 1 %>" /><input type="hidden" name="ClassParentID" value="<%# DataBinder.Eval(Container.DataItem, "ClassParentID") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Button id="Submit" Text="保存排序" runat="server" />
