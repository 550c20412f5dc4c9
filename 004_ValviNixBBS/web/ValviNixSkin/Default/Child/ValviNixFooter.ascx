<%@ Control Language="C#" %>
<div class="box"><asp:Literal id="Copyright" runat="server" /> <asp:Literal id="SiteCopyright" runat="server" />
<asp:Literal id="RunTimes" runat="server" /> <asp:Literal id="SQLQuery" runat="server" /> <asp:Literal id="UseMemory" runat="server" /></div>
