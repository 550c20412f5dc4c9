<%@ Control Language="C#" %>
<div class="box"><asp:HyperLink id="DelLink" runat="server" ImageUrl="m_delete.gif" Text="删除" />
<asp:HyperLink id="SendLink" runat="server" ImageUrl="m_write.gif" Text="发送" />
<asp:HyperLink id="ReplyLink" runat="server" ImageUrl="m_reply.gif" Text="回复" />
<asp:HyperLink id="FWLink" runat="server" ImageUrl="m_fw.gif" Text="转发" /></div>
<div class="box"><asp:Literal id="ShowTitle" runat="server" /><br />
<b><asp:Literal id="SmsTitle" runat="server" /></b><br />
<asp:Literal id="SmsContent" runat="server" /><asp:Literal id="NextSms" runat="server" /></div>
