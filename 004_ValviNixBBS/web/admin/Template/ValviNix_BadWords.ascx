<%@ Control Language="C#" %>
<h3>过滤字符</h3>
<p>过滤字符，每行一个“字符=替换为”：<br /><asp:TextBox id="TxtBadWords" TextMode="MultiLine" Rows="8" Columns="50" runat="server" /></p>
<p>禁止注册的用户名，以 | 分隔：<br /><asp:TextBox id="TxtRegSplit" TextMode="MultiLine" Rows="3" Columns="50" runat="server" /></p>
<asp:Button id="Submit" Text="保存" runat="server" />
