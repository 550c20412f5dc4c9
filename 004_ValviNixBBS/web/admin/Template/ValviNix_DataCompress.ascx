<%@ Control Language="C#" %>
<h3>压缩数据库</h3>
<p>数据库路径：<asp:TextBox id="DataBase" Columns="40" runat="server" /> <asp:Button id="Submit" Text="压缩" runat="server" /></p>
