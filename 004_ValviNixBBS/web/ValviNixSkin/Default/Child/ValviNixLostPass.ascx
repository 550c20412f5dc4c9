<%@ Control Language="C#" %>
<div class="box"><asp:Literal id="ActionText" runat="server" /> <asp:Literal id="UserQuestion" runat="server" /><br />
<input type="text" name="ActionInput" /><input type="hidden" id="TempTextBox" runat="server" /><br />
<asp:Label id="ShowCode" runat="server" Text="验证码" /> <asp:TextBox id="InputCode" runat="server" MaxLength="4" Columns="4" /> <asp:Image id="ShowCodeImg" runat="server" /><br />
<asp:Button id="Submit_Step1" runat="server" Text="下一步" /><asp:Button id="Submit_Step2" runat="server" Text="下一步" /><asp:Button id="Submit_Step3" runat="server" Text="发送激活邮件" /></div>
