<%@ Control Language="C#" %>
<h3>数据表管理</h3>
<table>
<tr><th>ID</th><th>表名</th><th>介绍</th><th>帖子数</th><th>默认</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_DataList" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem, "ListID") %></td><td><%# DataBinder.Eval(Container.DataItem, "ValviNixName") %></td><td><%# DataBinder.Eval(Container.DataItem, "ValviNixReadme") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "PostCount") %></td><td><%# DataBinder.Eval(Container.DataItem, "DefaultTable") %></td>
<td><a href="ValviNix_Data.aspx?Action=Set&amp;ReAction=delhdlab&amp;ValviNixName=<%# HttpUtility.UrlEncode((string)DataBinder.Eval(Container.DataItem, "ValviNixName")) %>" onclick="return confirm('表中的帖子将一并删除，确定吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Button id="Submit_Default" Text="设为默认数据表" runat="server" /></p>
<h3>添加数据表</h3>
<p>表名：<asp:TextBox id="ValviNixName" runat="server" /> 介绍：<asp:TextBox id="ValviNixReadme" runat="server" /> <asp:Button id="Submit_Add" Text="添加" runat="server" /></p>
