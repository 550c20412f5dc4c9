<%@ Control Language="C#" %>
<h3>管理员权限</h3>
<asp:Repeater id="ValviNixMenuClass" runat="server"><ItemTemplate>
<p><b><%# DataBinder.Eval(Container.DataItem, "MenuName") %></b><br />
<asp:Repeater id="ValviNixMenuChild" runat="server"><ItemTemplate>
<label><input type="checkbox" name="AdminFlag" value="<%# DataBinder.Eval(Container.DataItem, "MenuKey") %>"<%# DataBinder.Eval(Container.DataItem, "MenuSetting") %> /><%# DataBinder.Eval(Container.DataItem, "MenuName") %></label>
</ItemTemplate></asp:Repeater></p>
</ItemTemplate></asp:Repeater>
<asp:Button id="Submit" Text="保存权限" runat="server" />
