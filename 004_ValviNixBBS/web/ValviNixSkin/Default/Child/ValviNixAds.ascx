<%@ Control Language="C#" %>
<table class="TableWidth postform"><tr><th colspan="2">广告设置（在版面中为本版广告，否则为全局广告）</th></tr>
<tr><td>顶部横幅广告</td><td><asp:TextBox id="BBS_Ads0" runat="server" TextMode="MultiLine" Rows="2" Columns="60" /></td></tr>
<tr><td>广告1</td><td><asp:TextBox id="BBS_Ads1" runat="server" TextMode="MultiLine" Rows="2" Columns="60" /></td></tr>
<tr><td>浮动广告</td><td><asp:RadioButtonList id="BBS_Ads2" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0">关闭</asp:ListItem><asp:ListItem Value="1">开启</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>浮动广告内容</td><td><asp:TextBox id="BBS_Ads3" runat="server" TextMode="MultiLine" Rows="2" Columns="60" /></td></tr>
<tr><td>浮动广告链接</td><td><asp:TextBox id="BBS_Ads4" runat="server" Columns="40" /></td></tr>
<tr><td>浮动广告宽 / 高</td><td><asp:TextBox id="BBS_Ads5" runat="server" Columns="4" /> <asp:TextBox id="BBS_Ads6" runat="server" Columns="4" /></td></tr>
<tr><td>广告7</td><td><asp:TextBox id="BBS_Ads7" runat="server" TextMode="MultiLine" Rows="2" Columns="60" /></td></tr>
<tr><td></td><td><asp:Button id="Submit" runat="server" Text="保 存" /></td></tr></table>
