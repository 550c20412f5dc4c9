<%@ Control Language="C#" %>
<h3>备份数据库</h3>
<p>备份到 DataBackUp 文件夹，文件名：<asp:TextBox id="DataBase" runat="server" /> <asp:Button id="Submit" Text="备份" runat="server" /></p>
