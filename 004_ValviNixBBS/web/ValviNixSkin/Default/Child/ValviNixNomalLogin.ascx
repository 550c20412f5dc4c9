<%@ Control Language="C#" %>
<div class="box">用户名 <asp:TextBox id="UserName" runat="server" /> 密码 <asp:TextBox id="UserPassword" runat="server" TextMode="Password" />
<asp:Label id="ShowCode" runat="server" Text="验证码" /> <asp:TextBox id="InputCode" runat="server" MaxLength="4" Columns="4" /> <asp:Image id="ShowCodeImg" runat="server" />
保存 <asp:RadioButtonList id="CookieDate" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">不保存</asp:ListItem><asp:ListItem Value="1">一天</asp:ListItem><asp:ListItem Value="2">一月</asp:ListItem><asp:ListItem Value="3">一年</asp:ListItem></asp:RadioButtonList>
<asp:RadioButtonList id="UserHidden" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">正常登陆</asp:ListItem><asp:ListItem Value="1">隐身登陆</asp:ListItem></asp:RadioButtonList>
<asp:Button id="Submit_Login" runat="server" Text="登 陆" /> <a href="ValviNixNewUser.aspx">注册</a> <a href="ValviNixLostPass.aspx">忘记密码</a></div>
