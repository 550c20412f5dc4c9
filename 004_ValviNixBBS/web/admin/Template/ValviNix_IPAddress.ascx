<%@ Control Language="C#" %>
<h3><asp:Literal id="ActionName" Text="IP段" runat="server" /></h3>
<table>
<tr><td>起始IP</td><td><asp:TextBox id="BeginIP" runat="server" /></td></tr>
<tr><td>结束IP</td><td><asp:TextBox id="EndIP" runat="server" /></td></tr>
<tr><td>国家/地区</td><td><asp:TextBox id="Country" runat="server" /></td></tr>
<tr><td>城市</td><td><asp:TextBox id="City" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="提 交" runat="server" /></td></tr>
</table>
