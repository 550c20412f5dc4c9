<%@ Control Language="C#" %>
<h3>更新用户数据</h3>
<p><asp:CheckBox id="Update_All" Text="全部用户（不看下面的ID范围）" runat="server" /></p>
<table>
<tr><td>发帖数：用户ID从 <asp:TextBox id="PostCount_BeginID" Columns="6" runat="server" /> 到 <asp:TextBox id="PostCount_EndID" Columns="6" runat="server" /></td><td><asp:Button id="Submit_PostCount" Text="更新发帖数" runat="server" /></td></tr>
<tr><td>等级：用户ID从 <asp:TextBox id="Grade_BeginID" Columns="6" runat="server" /> 到 <asp:TextBox id="Grade_EndID" Columns="6" runat="server" /></td><td><asp:Button id="Submit_Grade" Text="更新等级" runat="server" /></td></tr>
<tr><td>积分：用户ID从 <asp:TextBox id="Money_BeginID" Columns="6" runat="server" /> 到 <asp:TextBox id="Money_EndID" Columns="6" runat="server" /></td><td><asp:Button id="Submit_Money" Text="更新积分" runat="server" /></td></tr>
</table>
