<%@ Control Language="C#" %>
<h3>群发短消息</h3>
<table>
<tr><td>标题</td><td><asp:TextBox id="Title" Columns="40" runat="server" /></td></tr>
<tr><td>发给</td><td><asp:DropDownList id="Incept" runat="server"><asp:ListItem Value="1">在线用户</asp:ListItem><asp:ListItem Value="2">VIP用户</asp:ListItem><asp:ListItem Value="3">版主</asp:ListItem><asp:ListItem Value="4">管理员</asp:ListItem><asp:ListItem Value="5">管理员和版主</asp:ListItem><asp:ListItem Value="6">所有用户</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>内容</td><td><asp:TextBox id="Content" TextMode="MultiLine" Rows="5" Columns="50" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit_Send" Text="发 送" runat="server" /></td></tr>
</table>
<h3>删除短消息</h3>
<p>发给用户 <asp:TextBox id="UserName" runat="server" /> 的 <asp:Button id="Submit_UserName" Text="删除" runat="server" /></p>
<p><asp:DropDownList id="DeleteDate" runat="server"><asp:ListItem Value="7">一周</asp:ListItem><asp:ListItem Value="30">一个月</asp:ListItem><asp:ListItem Value="90">三个月</asp:ListItem><asp:ListItem Value="365">一年</asp:ListItem></asp:DropDownList> 以前的
<asp:CheckBox id="NotRead" Text="包括未读" runat="server" /> <asp:Button id="Submit_Date" Text="删除" runat="server" /></p>
<p><asp:DropDownList id="KeyType" runat="server"><asp:ListItem Value="1">标题</asp:ListItem><asp:ListItem Value="0">内容</asp:ListItem></asp:DropDownList> 含有 <asp:TextBox id="KeyWord" runat="server" /> 的 <asp:Button id="Submit_Keyword" Text="删除" runat="server" /></p>
