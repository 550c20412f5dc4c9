<%@ Control Language="C#" %>
<h3>执行SQL</h3>
<p>输入SQL语句（多条以分号分隔）：<br /><asp:TextBox id="ExecuteSql" TextMode="MultiLine" Rows="6" Columns="60" runat="server" /><br /><asp:Button id="Submit_Sql" Text="执行" runat="server" /></p>
<p>运行服务器上的SQL文件（相对路径）：<asp:TextBox id="ExecuteFile" Columns="40" runat="server" /> <asp:Button id="Submit_File" Text="运行" runat="server" /></p>
<p>运行本地的SQL文件：<input type="file" id="ExecuteLocal" runat="server" /> <asp:Button id="Submit_Local" Text="上传并运行" runat="server" /></p>
