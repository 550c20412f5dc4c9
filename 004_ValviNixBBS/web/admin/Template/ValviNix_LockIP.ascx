<%@ Control Language="C#" %>
<h3>限制IP</h3>
<p>每行一个 IP，可用 * 代替一段，例如 192.168.*.*：<br /><asp:TextBox id="LockIP" TextMode="MultiLine" Rows="8" Columns="30" runat="server" /></p>
<asp:Button id="Submit" Text="保存" runat="server" />
