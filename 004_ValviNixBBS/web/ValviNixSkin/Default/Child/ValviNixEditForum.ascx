<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<table class="TableWidth postform"><tr><th colspan="2">编辑版面</th></tr>
<tr><td>版面名称</td><td><asp:TextBox id="ForumName" runat="server" Columns="40" /></td></tr>
<tr><td>版面说明</td><td><asp:TextBox id="ForumReadme" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
<tr><td>版主（用 | 分隔）</td><td><asp:TextBox id="ForumMaster" runat="server" Columns="40" /><input type="hidden" id="OldForumMaster" runat="server" /></td></tr>
<tr><td>皮肤 / 风格</td><td><Admin:DropDownSkin id="MyDropDownSkin" runat="server" /> <Admin:DropDownStyle runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="Submit" runat="server" Text="保 存" /></td></tr></table>
