<%@ Control Language="C#" %>
<h3><asp:Literal id="ExtendName" runat="server" /> 的子菜单排序 <a href="ValviNix_Extend.aspx">扩展插件</a></h3>
<table>
<tr><th>菜单</th><th>顺序</th></tr>
<asp:Repeater id="ExtendOrders" runat="server"><ItemTemplate>
<tr><td><%# Eval("ExtendName") %></td><td><input type="hidden" name="ExtendID" value="<%# Eval("ExtendID") %>" /><input type="text" name="ExtendOrders" size="4" value="<%# Eval("ExtendOrders") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
<tr><td colspan="2"><asp:Button id="Submit" Text="保存排序" runat="server" /></td></tr>
</table>
