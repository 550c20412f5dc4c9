<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>IP库搜索结果 <a href="ValviNix_IPAddress.aspx">重新搜索</a> <a href="ValviNix_IPAddress.aspx?ActionType=Add">添加IP段</a></h3>
<table>
<tr><th>起始IP</th><th>结束IP</th><th>国家/地区</th><th>城市</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_IPResult" runat="server"><ItemTemplate>
<tr><td><%# Eval("BeginIP") %></td><td><%# Eval("EndIP") %></td><td><%# HttpUtility.HtmlEncode((string)Eval("Country")) %></td><td><%# HttpUtility.HtmlEncode((string)Eval("City")) %></td>
<td><a href="ValviNix_IPAddress.aspx?ActionType=Edit&amp;BeginIP=<%# Eval("BeginIP") %>&amp;EndIP=<%# Eval("EndIP") %>">编辑</a> <a href="ValviNix_IPAddress.aspx?ActionType=Del&amp;BeginIPNum=<%# Eval("BeginIPNum") %>&amp;EndIPNum=<%# Eval("EndIPNum") %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPages id="MyValviNixSplitPage" runat="server" />
