<%@ Control Language="C#" %>
<h3>IP库 <a href="ValviNix_IPAddress.aspx?ActionType=Add">添加IP段</a></h3>
<p>IP <asp:TextBox id="SearchIP" runat="server" /> 国家/地区 <asp:TextBox id="Country" runat="server" /> 城市 <asp:TextBox id="City" runat="server" /> <asp:Button id="Submit" Text="搜 索" runat="server" /></p>
