<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<div class="box"><asp:Literal id="MessageShow" runat="server" /><br />
排序 <asp:DropDownList id="Orders" runat="server" onchange="location='ValviNixTopList.aspx?Orders='+this.value">
<asp:ListItem Value="1">发帖排行</asp:ListItem><asp:ListItem Value="2">新注册用户</asp:ListItem><asp:ListItem Value="3">金钱排行</asp:ListItem>
<asp:ListItem Value="4">全部用户</asp:ListItem><asp:ListItem Value="5">管理团队</asp:ListItem></asp:DropDownList></div>
<table class="TableWidth">
<tr><th>用户</th><th>性别</th><th>组别</th><th>Email</th><th>QQ</th><th>主页</th><th>注册时间</th><th>最后登陆</th><th>主题 / 发帖</th><th>金钱 / 经验 / 魅力</th></tr>
<asp:Repeater id="ValviNixTopList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><a href="ValviNixShowUser.aspx?UserID=<%# Eval("UserID") %>" target="_blank"><%# Server.HtmlEncode((string)Eval("UserName")) %></a></td>
<td><%# (byte)Eval("UserSex") == 1 ? "女" : "男" %></td><td><%# Server.HtmlEncode((string)Eval("UserGroup")) %></td>
<td><%# Server.HtmlEncode((string)Eval("UserEmail")) %></td><td><%# Eval("QQ") %></td><td><%# Eval("HomePage") %></td>
<td><%# Eval("UserRegTime", "{0:yyyy-MM-dd}") %></td><td><%# Eval("UserLastLogin", "{0:yyyy-MM-dd HH:mm}") %></td>
<td><%# Eval("UserTopicNum") %> / <%# Eval("UserPostNum") %></td><td><%# Eval("UserMoney") %> / <%# Eval("UserExperience") %> / <%# Eval("UserCP") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
