<%@ Control Language="C#" %>
<h3>一级菜单排序 <a href="ValviNix_Extend.aspx">扩展插件</a></h3>
<table>
<tr><th>菜单</th><th>顺序</th></tr>
<asp:Repeater id="ExtendClassOrders" runat="server"><ItemTemplate>
<tr><td><%# Eval("ExtendName") %></td><td><input type="hidden" name="ParentID" value="<%# Eval("ExtendID") %>" /><input type="text" name="ClassOrders" size="4" value="<%# Eval("ClassOrders") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
<tr><td colspan="2"><asp:Button id="Submit" Text="保存排序" runat="server" /></td></tr>
</table>
