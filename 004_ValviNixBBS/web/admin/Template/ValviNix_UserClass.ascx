<%@ Control Language="C#" %>
<h3>门派 <a href="ValviNix_UserClass.aspx">添加门派</a></h3>
<table>
<tr><th>ID</th><th>门派名称</th><th>操作</th></tr>
<asp:Repeater id="ValviNixUserClassList" runat="server"><ItemTemplate>
<tr><td><%# Eval("UserClassID") %></td><td><%# Eval("UserClassName") %></td>
<td><a href="ValviNix_UserClass.aspx?UserClassID=<%# Eval("UserClassID") %>">编辑</a> <a href="ValviNix_UserClass.aspx?ActionType=Del&amp;UserClassID=<%# Eval("UserClassID") %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<h3><asp:Literal id="ActionName" runat="server" /></h3>
<p>门派名称 <asp:TextBox id="UserClassName" runat="server" /> <asp:Button id="Submit" Text="提 交" runat="server" /></p>
