<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<div class="box">查看分组 <ValviNix:DropDownFriendGroups id="MyDropDownFriendGroups" runat="server" Text="全部好友" CanJump="true" Url="ValviNixFriendList.aspx?FGroupID=" /></div>
<table class="TableWidth">
<tr><th>好友</th><th>分组</th><th>QQ</th><th>主页</th><th>加入时间</th><th>选择</th></tr>
<asp:Repeater id="ValviNixFriendList" runat="server"><ItemTemplate>
<tr class="TableBody1"><td><a href="ValviNixShowUser.aspx?UserName=<%# HttpUtility.UrlEncode((string)Eval("FriendName")) %>" target="_blank"><%# Server.HtmlEncode((string)Eval("FriendName")) %></a>
<a href="javascript:openScript('ValviNixSms.aspx?Action=New&amp;ToUser=<%# HttpUtility.UrlEncode((string)Eval("FriendName")) %>',500,400)">发短消息</a></td>
<td><%# Server.HtmlEncode((string)Eval("FriendGroup")) %></td><td><%# Eval("QQ") %></td><td><%# Eval("HomePage") %></td>
<td><%# Eval("PassedTime", "{0:yyyy-MM-dd HH:mm}") %></td><td><input type="checkbox" name="FriendID" value="<%# Eval("FriendID") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
<div class="box">选中的好友：<asp:Button id="Submit_Delete" runat="server" Text="删除" />
移到 <ValviNix:DropDownFriendGroups id="MyMoveDropDownFriendGroups" runat="server" Name="MoveGroupID" /> <asp:Button id="Submit_Move" runat="server" Text="移动" />
<asp:Button id="Submit_Clear" runat="server" Text="清空好友" OnClientClick="return confirm('清空全部好友？');" /></div>
<div class="box">添加好友 <asp:TextBox id="FriendName" runat="server" /> (多个用逗号隔开) 到 <ValviNix:DropDownFriendGroups id="MyAddDropDownFriendGroups" runat="server" Name="AddFGroupID" />
<asp:Button id="Submit_Add" runat="server" Text="添加" /></div>
<div class="box">好友分组 <asp:TextBox id="FriendGroups" runat="server" Columns="40" /> (用逗号隔开，前三个不能删除) <asp:Button id="Submit_Group" runat="server" Text="保存分组" /></div>
