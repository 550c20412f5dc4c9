<%@ Control Language="C#" %>
<h3>空间占用</h3>
<table>
<tr><td>程序组件 (bin)</td><td><asp:Image id="DllSize" Height="10" runat="server" /> <asp:Literal id="ShowDllSize" runat="server" /></td></tr>
<tr><td>程序文件</td><td><asp:Image id="AspxSize" Height="10" runat="server" /> <asp:Literal id="ShowAspxSize" runat="server" /></td></tr>
<tr><td>数据库</td><td><asp:Image id="DataSize" Height="10" runat="server" /> <asp:Literal id="ShowDataSize" runat="server" /></td></tr>
<tr><td>数据库备份</td><td><asp:Image id="BackDataSize" Height="10" runat="server" /> <asp:Literal id="ShowBackDataSize" runat="server" /></td></tr>
<tr><td>模板</td><td><asp:Image id="SkinSize" Height="10" runat="server" /> <asp:Literal id="ShowSkinSize" runat="server" /></td></tr>
<tr><td>语言包</td><td><asp:Image id="LanguageSize" Height="10" runat="server" /> <asp:Literal id="ShowLanguageSize" runat="server" /></td></tr>
<tr><td>上传头像</td><td><asp:Image id="UpLoadFaceSize" Height="10" runat="server" /> <asp:Literal id="ShowUpLoadFaceSize" runat="server" /></td></tr>
<tr><td>上传附件</td><td><asp:Image id="UpLoadFileSize" Height="10" runat="server" /> <asp:Literal id="ShowUpLoadFileSize" runat="server" /></td></tr>
<tr><td>总计</td><td><asp:Image id="TotalSize" Height="10" runat="server" /> <asp:Literal id="ShowTotalSize" runat="server" /></td></tr>
</table>
