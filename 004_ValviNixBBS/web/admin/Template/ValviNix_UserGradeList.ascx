<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>用户等级 <a href="ValviNix_UserGrade.aspx?ActionType=Add">添加等级</a> <a href="ValviNix_UserGroup.aspx">用户组</a></h3>
<table>
<tr><th>ID</th><th>用户组</th><th>等级名称</th><th>最少发帖</th><th>等级图片</th><th>所属用户组</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_UserGradeList" runat="server"><ItemTemplate>
<tr><td><input type="hidden" name="UserGroupID" value="<%# Eval("UserGroupID") %>" /><%# Eval("UserGroupID") %></td><td><%# Eval("UserGroupName") %></td>
<td><input type="text" name="UserGradeName" value="<%# HttpUtility.HtmlAttributeEncode((string)Eval("UserGradeName")) %>" /></td>
<td><input type="text" name="LeastPost" size="5" value="<%# Eval("LeastPost") %>"<%# Eval("Enabled") %> /></td>
<td><input type="text" name="UserGradePic" value="<%# HttpUtility.HtmlAttributeEncode((string)Eval("UserGradePic")) %>" /></td>
<td><ValviNix:DropDownGroups id="MyDropDownGroups" Name="ParentID" runat="server" /></td>
<td><a href="<%# Eval("UserGroupPic") %>">编辑权限</a></td></tr>
</ItemTemplate></asp:Repeater>
<tr><td colspan="7"><asp:Button id="Submit" Text="批量保存" runat="server" /></td></tr>
</table>
