<%@ Control Language="C#" %>
<%@ Register TagPrefix="Editor" Namespace="ValviNix.Editor" Assembly="ValviNix.BBS" %>
<div class="box">收件人 <asp:TextBox id="Incept" runat="server" /> (多个收件人用逗号隔开，最多 <asp:Literal id="MaxUser" runat="server" /> 人)<br />
标题 <asp:TextBox id="Title" runat="server" /><br />
内容 (最多 <asp:Literal id="MaxContent" runat="server" /> 字节)<br /><Editor:ValviNixEditor id="Content" runat="server" /><br />
<asp:Button id="Submit_Send" runat="server" Text="发 送" /> <asp:Button id="Submit_Save" runat="server" Text="保存为草稿" /></div>
