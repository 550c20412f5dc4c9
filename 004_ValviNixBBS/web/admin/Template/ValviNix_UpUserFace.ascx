<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>上传头像管理</h3>
<table>
<tr><th>文件</th><th>用户</th><th>大小</th><th>上传时间</th><th>最后访问</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_UpUserFace" runat="server"><ItemTemplate>
<tr><td><a href="../UpLoadFace/<%# DataBinder.Eval(Container.DataItem, "FileName") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem, "FileName") %></a></td><td><%# DataBinder.Eval(Container.DataItem, "UserName") %></td><td><%# DataBinder.Eval(Container.DataItem, "FileSize") %> KB</td>
<td><%# DataBinder.Eval(Container.DataItem, "UpLoadTime") %></td><td><%# DataBinder.Eval(Container.DataItem, "LastTime") %></td><td><a href="ValviNix_UpUserFace.aspx?ActionType=Del&amp;FileName=<%# HttpUtility.UrlEncode((string)DataBinder.Eval(Container.DataItem, "FileName")) %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPages id="MyValviNixSplitPage" runat="server" />
<p><asp:Button id="Submit" Text="清理无用头像" OnClientClick="return confirm('将删除不属于任何用户的头像文件，确定吗？')" runat="server" /></p>
