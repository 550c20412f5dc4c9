<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table class="TableWidth"><tr><th>用户名</th><th>Email</th><th>最后登陆</th><th>最后IP</th><th>发帖</th><th>操作</th></tr>
<asp:Repeater id="ValviNixUserList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><a href="ValviNixShowUser.aspx?UserID=<%# Eval("UserID") %>"><%# Server.HtmlEncode((string)Eval("UserName")) %></a></td><td><%# Server.HtmlEncode((string)Eval("UserEmail")) %></td>
<td><%# Eval("UserLastLogin", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("UserLastIP") %></td><td><%# Eval("UserPostNum") %></td>
<td><a href="ValviNixManager.aspx?Action=FindUser&amp;ReAction=LockUser&amp;UserID=<%# Eval("UserID") %>">锁定</a> | <a href="ValviNixManager.aspx?Action=FindUser&amp;ReAction=PLockUser&amp;UserID=<%# Eval("UserID") %>">屏蔽</a>
| <a href="ValviNixManager.aspx?Action=FindUser&amp;ReAction=UnLockUser&amp;UserID=<%# Eval("UserID") %>">解除</a></td></tr>
</ItemTemplate></asp:Repeater></table>
<ValviNix:ValviNixSplitPages id="MyValviNixSplitPage" runat="server" />
