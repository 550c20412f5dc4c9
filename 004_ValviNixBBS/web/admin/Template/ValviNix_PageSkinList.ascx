<%@ Control Language="C#" %>
<h3>模板 <asp:Literal id="SkinName" runat="server" /> 的页面</h3>
<table>
<tr><th>ID</th><th>页面</th></tr>
<asp:Repeater id="ValviNix_PageSkinList" runat="server"><ItemTemplate>
<tr><td><%# Eval("SkinID") %></td><td><%# Eval("PageName") %></td></tr>
</ItemTemplate></asp:Repeater>
<tr><td colspan="2">新页面 <asp:TextBox id="PageName" runat="server" /> 模板文件 <asp:TextBox id="PageSkinName" runat="server" /> <asp:Button id="Submit" Text="添加页面" runat="server" /></td></tr>
</table>
