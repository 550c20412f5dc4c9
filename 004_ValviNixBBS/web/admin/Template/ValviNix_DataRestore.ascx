<%@ Control Language="C#" %>
<h3>恢复数据库</h3>
<p>DataBackUp 文件夹中的备份文件名：<asp:TextBox id="DataBase" runat="server" /> <asp:Button id="Submit" Text="恢复" runat="server" OnClientClick="return confirm('当前数据将被备份覆盖，确定恢复吗？')" /></p>
