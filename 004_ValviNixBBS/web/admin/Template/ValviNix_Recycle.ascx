<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>回收站 <a href="ValviNix_Recycle.aspx">主题</a><asp:Literal id="ShowValviNix" runat="server" /></h3>
<table>
<tr><th></th><th>标题</th><th>作者</th><th>发表时间</th><th>原版面</th></tr>
<asp:Repeater id="ValviNix_Recycle" runat="server"><ItemTemplate>
<tr><td><input type="checkbox" name="TopicID" value="<%# DataBinder.Eval(Container.DataItem, "TopicID") %>" /></td><td><%# DataBinder.Eval(Container.DataItem, "Title") %></td><td><%# DataBinder.Eval(Container.DataItem, "UserName") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "PublicTime") %></td><td><%# DataBinder.Eval(Container.DataItem, "IsLocked") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
<p><asp:Button id="Submit" Text="还 原" runat="server" /> <asp:Button id="Delete" Text="彻底删除" OnClientClick="return confirm('确定彻底删除吗？')" runat="server" /> <asp:Button id="Clear" Text="清空回收站" OnClientClick="return confirm('确定清空回收站吗？')" runat="server" /></p>
