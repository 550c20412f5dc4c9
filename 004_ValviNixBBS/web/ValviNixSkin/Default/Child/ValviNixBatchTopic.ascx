<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<table class="TableWidth"><tr><th>选择</th><th>主题</th><th>作者</th><th>回复</th><th>最后更新</th></tr>
<asp:Repeater id="ValviNixBatchTopic" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><input type="checkbox" name="TopicID" value="<%# Eval("TopicID") %>" /></td>
<td><a href="ValviNixShowPost.aspx?ForumID=<%# Eval("ForumID") %>&amp;TopicID=<%# Eval("TopicID") %>"><%# Eval("Title") %></a></td>
<td><%# Server.HtmlEncode((string)Eval("UserName")) %></td><td><%# Eval("ReplyCount") %></td><td><%# Eval("LastPostTime", "{0:yyyy-MM-dd HH:mm}") %></td></tr>
</ItemTemplate></asp:Repeater></table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
<div class="box">对选中的主题：<asp:RadioButtonList id="ActionCheck" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal">
<asp:ListItem Value="0">设为专题</asp:ListItem><asp:ListItem Value="1">删除</asp:ListItem><asp:ListItem Value="2">移动</asp:ListItem><asp:ListItem Value="3">精华</asp:ListItem><asp:ListItem Value="4">锁定</asp:ListItem></asp:RadioButtonList>
专题 <ValviNix:DropDownDissertation id="MyMoveTopicMode" runat="server" Text="普通主题" /> 移到 <ValviNix:DropDownForum id="MyMoveTopic_ForumID" runat="server" Name="NewForumID" Text="选择目标版面" />
<asp:Button id="Submit" runat="server" Text="执 行" /></div>
