<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>广告设置</h3>
<p>编辑版面：<ValviNix:DropDownForum id="MySelectDropDownForum" Text="全局广告" CanJump="true" Url="ValviNix_Ads.aspx?ForumID=" runat="server" /></p>
<table>
<tr><td>顶部横幅广告</td><td><asp:TextBox id="BBS_Ads0" TextMode="MultiLine" Rows="2" Columns="50" runat="server" /></td></tr>
<tr><td>广告1</td><td><asp:TextBox id="BBS_Ads1" TextMode="MultiLine" Rows="2" Columns="50" runat="server" /></td></tr>
<tr><td>浮动广告</td><td><asp:RadioButtonList id="BBS_Ads2" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">关闭</asp:ListItem><asp:ListItem Value="1">开启</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>浮动广告内容</td><td><asp:TextBox id="BBS_Ads3" TextMode="MultiLine" Rows="2" Columns="50" runat="server" /></td></tr>
<tr><td>浮动广告链接</td><td><asp:TextBox id="BBS_Ads4" runat="server" /></td></tr>
<tr><td>浮动广告宽 / 高</td><td><asp:TextBox id="BBS_Ads5" Columns="4" runat="server" /> <asp:TextBox id="BBS_Ads6" Columns="4" runat="server" /></td></tr>
<tr><td>广告7</td><td><asp:TextBox id="BBS_Ads7" TextMode="MultiLine" Rows="2" Columns="50" runat="server" /></td></tr>
<tr><td>保存到</td><td><asp:CheckBox id="IsDefault" Text="全局" runat="server" /> 以及版面：<ValviNix:DropDownForum id="MyDropDownForum" Name="SaveForum" Text="" SelectionMode="Multiple" Size="5" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="保存广告" runat="server" /></td></tr>
</table>
