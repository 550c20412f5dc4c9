<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<div class="box"><a href="ValviNixSmsList.aspx?Action=InBox">收件箱</a> | <a href="ValviNixSmsList.aspx?Action=OutBox">草稿箱</a>
| <a href="ValviNixSmsList.aspx?Action=IsSend">已发送</a> | <a href="ValviNixSmsList.aspx?Action=Recycle">垃圾箱</a>
| <a href="javascript:openScript('ValviNixSms.aspx?Action=New',500,400)">发送短消息</a> | <a href="ValviNixFriendList.aspx">好友列表</a></div>
<table class="TableWidth">
<tr><th>状态</th><th><asp:Literal id="UserType" runat="server" /></th><th>主题</th><th>日期</th><th>大小</th><th>选择</th></tr>
<asp:Repeater id="ValviNixSmsList" runat="server"><ItemTemplate>
<tr class="<%# Eval("CssClass") %>"><td><%# Eval("SmsFlag") %></td><td><%# Eval("UserName") %></td><td><%# Eval("SmsTitle") %></td>
<td><%# Eval("SendTime", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Length") %> Byte</td><td><input type="checkbox" name="SmsID" value="<%# Eval("SmsID") %>" /></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPage id="MyValviNixSplitPage" runat="server" />
<div class="box"><asp:Button id="Submit_Del" runat="server" /> <asp:Button id="Submit_DelAll" runat="server" /></div>
