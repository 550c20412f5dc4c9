<%@ Control Language="C#" %>
<h3>模板 <asp:Literal id="SkinName" runat="server" /> 的基本信息</h3>
<table>
<tr><td>页面模板目录</td><td><asp:TextBox id="Template" runat="server" /></td></tr>
<tr><td>子模板目录</td><td><asp:TextBox id="ChildTemplate" runat="server" /></td></tr>
<tr><td>后台模板目录</td><td><asp:TextBox id="AdminTemplate" runat="server" /></td></tr>
<tr><td>后台子模板目录</td><td><asp:TextBox id="AdminChildTemplate" runat="server" /></td></tr>
<tr><td>脚本目录</td><td><asp:TextBox id="ValviNixJs" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" Text="保 存" runat="server" /></td></tr>
</table>
