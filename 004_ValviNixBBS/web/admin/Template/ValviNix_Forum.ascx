<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<script type="text/javascript">
function ChangeOption(id) { var s = document.getElementsByName('StyleID')[0], v = window['Style_Option_Item' + id]; s.options.length = 1; if (v) { v = v.split('|'); for (var i = 0; i < v.length; i++) s.options[i + 1] = new Option(v[i], i + 1); } }
</script>
<h3><asp:Literal id="ActionName" runat="server" /></h3>
<input type="hidden" id="ForumID" runat="server" /><input type="hidden" id="OldForumMaster" runat="server" />
<table>
<tr><td>版面名称</td><td><asp:TextBox id="ForumName" runat="server" /></td></tr>
<tr><td>版面说明</td><td><asp:TextBox id="ForumReadme" TextMode="MultiLine" Rows="3" Columns="40" runat="server" /></td></tr>
<tr><td>所属分类</td><td><ValviNix:DropDownForum id="MyDropDownForum" Name="ParentID" Text="做为分类" runat="server" /></td></tr>
<tr><td>模板与风格</td><td><Admin:DropDownSkin id="MyDropDownSkin" CanChange="true" runat="server" /> <Admin:DropDownStyle runat="server" /></td></tr>
<tr><td>版主（用 | 分隔）</td><td><asp:TextBox id="ForumMaster" runat="server" /></td></tr>
<tr><td>版面图片</td><td><asp:TextBox id="ForumPic" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Button id="Submit" runat="server" /></td></tr>
</table>
