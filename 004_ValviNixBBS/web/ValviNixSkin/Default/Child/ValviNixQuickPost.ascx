<%@ Control Language="C#" %>
<%@ Register TagPrefix="Editor" Namespace="ValviNix.Editor" Assembly="ValviNix.BBS" %>
<table class="TableWidth postform">
<tr class="TableBody1"><th colspan="2"><asp:Literal id="LitActionName" runat="server" /></th></tr>
<tr class="TableBody1"><td>用户名</td><td><asp:TextBox id="UserName" runat="server" /> 密码 <asp:TextBox id="UserPassword" runat="server" TextMode="Password" /></td></tr>
<tr class="TableBody1"><td>标题</td><td><asp:TextBox id="Title" runat="server" Columns="60" MaxLength="100" /></td></tr>
<tr class="TableBody1"><td>内容</td><td><Editor:ValviNixEditor id="MyValviNixEditor" runat="server" Rows="5" /></td></tr>
<tr class="TableBody1"><td><asp:Label id="ShowCode" runat="server" Text="验证码" /></td><td><asp:TextBox id="InputCode" runat="server" MaxLength="4" Columns="4" /> <asp:Image id="ShowCodeImg" runat="server" /></td></tr>
<tr class="TableBody2"><td></td><td><asp:CheckBox id="IsSign" runat="server" Text="显示签名" Checked="true" /> <asp:Button id="Submit" runat="server" Text="快速回复" /></td></tr>
</table>
