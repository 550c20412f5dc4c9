<%@ Control Language="C#" %>
<h3>模板 <asp:Literal id="SkinName" runat="server" /> 的Css风格</h3>
<script type="text/javascript">
function SubmitData() { var t = document.getElementsByName('StyleText'), b = []; for (var i = 0; i < t.length; i++) b.push(t[i].value); document.getElementsByName('StyleBody')[0].value = b.join('|'); }
</script>
<input type="hidden" name="StyleBody" value="" />
<table>
<tr><th>ID</th><th>风格名称</th><th>图片目录</th><th>Css内容（清空名称即删除）</th></tr>
<asp:Repeater id="ValviNix_EditCss" runat="server"><ItemTemplate>
<tr><td><%# Eval("StyleID") %></td><td><input type="text" name="StyleName" value="<%# HttpUtility.HtmlAttributeEncode((string)Eval("StyleName")) %>" /></td><td><input type="text" name="StylePic" value="<%# HttpUtility.HtmlAttributeEncode((string)Eval("StylePic")) %>" /></td>
<td><textarea name="StyleText" rows="3" cols="60"><%# HttpUtility.HtmlEncode((string)Eval("StyleBody")) %></textarea></td></tr>
</ItemTemplate></asp:Repeater>
<tr><td>新</td><td><input type="text" name="StyleName" value="" /></td><td><input type="text" name="StylePic" value="" /></td><td><textarea name="StyleText" rows="3" cols="60"></textarea></td></tr>
<tr><td colspan="4"><asp:Button id="Submit" Text="保 存" runat="server" /></td></tr>
</table>
