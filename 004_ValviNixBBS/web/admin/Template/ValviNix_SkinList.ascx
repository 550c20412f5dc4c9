<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<table>
<tr><th>默认</th><th>ID</th><th>模板名称</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_SkinList" runat="server"><ItemTemplate>
<tr><td><%# Eval("IsDefault") %></td><td><%# Eval("SkinID") %></td><td><%# HttpUtility.HtmlEncode((string)Eval("SkinName")) %></td>
<td><a href="ValviNix_Skin.aspx?ActionType=EditBase&amp;SkinID=<%# Eval("SkinID") %>">基本信息</a> <a href="ValviNix_Skin.aspx?ActionType=EditCss&amp;SkinID=<%# Eval("SkinID") %>">Css风格</a> <a href="ValviNix_Skin.aspx?ActionType=Edit&amp;SkinID=<%# Eval("SkinID") %>">页面</a> <a href="ValviNix_Skin.aspx?ActionType=Del&amp;SkinID=<%# Eval("SkinID") %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
<tr><td colspan="4"><asp:CheckBox id="AllForums" Text="所有版面也使用此模板" runat="server" /> <asp:Button id="Submit" Text="设为默认模板" runat="server" /></td></tr>
<tr><td colspan="4">复制默认模板为 <asp:TextBox id="NewSkinName" runat="server" /> <asp:Button id="Submit_Add" Text="添加模板" runat="server" /></td></tr>
<tr><td colspan="4">将 <Admin:DropDownSkin Name="OldSkinID" runat="server" /> 改名为 <asp:TextBox id="EditSkinName" runat="server" /> <asp:Button id="Submit_Edit" Text="改 名" runat="server" /></td></tr>
</table>
