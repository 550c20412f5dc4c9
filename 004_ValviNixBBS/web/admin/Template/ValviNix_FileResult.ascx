<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table>
<tr><th></th><th>文件</th><th>版面</th><th>上传用户</th><th>大小</th><th>下载/浏览</th><th>说明</th><th>上传时间</th></tr>
<asp:Repeater id="ValviNix_FileResult" runat="server"><ItemTemplate>
<tr><td><input type="checkbox" name="FileID" value="<%# DataBinder.Eval(Container.DataItem, "FileID") %>" /></td><td><%# DataBinder.Eval(Container.DataItem, "FileExt") %> <%# DataBinder.Eval(Container.DataItem, "FileName") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "ForumName") %></td><td><%# DataBinder.Eval(Container.DataItem, "UserName") %></td><td><%# DataBinder.Eval(Container.DataItem, "FileSize") %> KB</td>
<td><%# DataBinder.Eval(Container.DataItem, "DownCount") %>/<%# DataBinder.Eval(Container.DataItem, "ViewCount") %></td><td><%# DataBinder.Eval(Container.DataItem, "FileReadme") %></td><td><%# DataBinder.Eval(Container.DataItem, "UpLoadTime") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPages id="MyValviNixSplitPage" runat="server" />
<p><asp:Button id="Submit_Del" Text="删除选中的附件" OnClientClick="return confirm('确定删除吗？')" runat="server" /></p>
