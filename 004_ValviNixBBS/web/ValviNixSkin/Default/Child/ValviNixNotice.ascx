<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<div class="box">版面 <ValviNix:DropDownForum id="MyDropDownForum" runat="server" Text="全部版面" /><br />
标题 <asp:TextBox id="NTitle" runat="server" Columns="60" /><br />
内容<br /><asp:TextBox id="NContent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /><br />
<asp:Button id="Submit" runat="server" Text="发 布" /></div>
