<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3><asp:Literal id="LitLogType" runat="server" /></h3>
<p><a href="ValviNix_Event.aspx?LogType=0">所有日志</a> | <a href="ValviNix_Event.aspx?LogType=1">后台日志</a> | <a href="ValviNix_Event.aspx?LogType=2">帖子管理</a> | <a href="ValviNix_Event.aspx?LogType=3">帖子固顶</a> | <a href="ValviNix_Event.aspx?LogType=4">用户奖惩</a> | <a href="ValviNix_Event.aspx?LogType=5">用户处理</a></p>
<table>
<tr><th></th><th>对象</th><th>操作人</th><th>内容</th><th>时间</th><th>IP</th></tr>
<asp:Repeater id="ValviNix_Log" runat="server"><ItemTemplate>
<tr><td><input type="checkbox" name="LogID" value="<%# DataBinder.Eval(Container.DataItem, "LogID") %>" /></td><td><%# DataBinder.Eval(Container.DataItem, "Oobject") %></td><td><%# DataBinder.Eval(Container.DataItem, "Author") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "Content") %></td><td><%# DataBinder.Eval(Container.DataItem, "PublicTime") %></td><td><%# DataBinder.Eval(Container.DataItem, "AuthorIP") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
<p><asp:Button id="Submit_Del" Text="删除" runat="server" /> <asp:Button id="Submit_Clear" Text="清空日志" runat="server" /> 三天内的日志不会删除。</p>
