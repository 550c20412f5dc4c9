<%@ Control Language="C#" %>
<h3>友情链接 <a href="ValviNix_Link.aspx?ActionType=Add">添加友情链接</a></h3>
<table>
<tr><th>ID</th><th>名称</th><th>介绍</th><th>地址</th><th>Logo</th><th>显示Logo</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_LinkList" runat="server"><ItemTemplate>
<tr><td><%# Eval("LinkID") %></td><td><%# HttpUtility.HtmlEncode((string)Eval("LinkName")) %></td><td><%# HttpUtility.HtmlEncode((string)Eval("LinkReadme")) %></td><td><%# HttpUtility.HtmlEncode((string)Eval("LinkUrl")) %></td><td><%# HttpUtility.HtmlEncode((string)Eval("LogoUrl")) %></td><td><%# Eval("TempString") %></td>
<td><a href="ValviNix_Link.aspx?ActionType=Edit&amp;LinkID=<%# Eval("LinkID") %>">编辑</a> <a href="ValviNix_Link.aspx?ActionType=Del&amp;LinkID=<%# Eval("LinkID") %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
