<%@ Control Language="C#" %>
<div class="box"><asp:Literal id="RegText" runat="server" /></div>
<div class="box">用户名 <asp:TextBox id="UserName" runat="server" />
<a href="#" onclick="openScript('ValviNixCheckUser.aspx?UserName=' + encodeURIComponent(document.getElementById('<%= UserName.ClientID %>').value) + '&UserEmail=' + encodeURIComponent(document.getElementById('<%= UserEmail.ClientID %>').value), 400, 300); return false;">检测用户名</a><br />
密码 <asp:TextBox id="UserPassword" runat="server" TextMode="Password" /> 确认密码 <asp:TextBox id="UserChkPassword" runat="server" TextMode="Password" /><br />
性别 <asp:RadioButtonList id="UserSex" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">男</asp:ListItem><asp:ListItem Value="1">女</asp:ListItem></asp:RadioButtonList><br />
密码问题 <asp:TextBox id="UserQuestion" runat="server" /> 答案 <asp:TextBox id="UserAnswer" runat="server" /><br />
Email <asp:TextBox id="UserEmail" runat="server" /><br />
头像 <input type="text" name="UserFace" id="UserFace" /><br /><iframe src="ValviNixUpFace.aspx" width="400" height="40" frameborder="0"></iframe><br />
<asp:Label id="ShowCode" runat="server" Text="验证码" /> <asp:TextBox id="InputCode" runat="server" MaxLength="4" Columns="4" /> <asp:Image id="ShowCodeImg" runat="server" /><br />
<asp:CheckBox id="IsGoToAdv" runat="server" Text="注册后填写详细资料" /> <asp:Button id="Submit" runat="server" Text="注 册" /></div>
<script type="text/javascript">function AddFace(path) { document.getElementById('UserFace').value = path; }</script>
