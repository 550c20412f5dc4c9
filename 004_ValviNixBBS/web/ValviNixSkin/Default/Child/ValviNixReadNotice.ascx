<%@ Control Language="C#" %>
<div class="box"><b><asp:Literal id="NTitle" runat="server" /></b><br />
<asp:Literal id="NContent" runat="server" /><br />
<asp:Literal id="UserName" runat="server" /> 发布于 <asp:Literal id="PublicTime" runat="server" /><br />
<a href="javascript:window.close()">关闭窗口</a></div>
