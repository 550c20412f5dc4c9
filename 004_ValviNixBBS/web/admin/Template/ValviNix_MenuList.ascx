<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>后台菜单 <a href="ValviNix_Menu.aspx?ActionType=Add">添加菜单</a> <a href="ValviNix_Menu.aspx">全部菜单</a></h3>
<table>
<tr><th>ID</th><th>名称</th><th>地址</th><th>关键码</th><th>显示</th><th>打开方式</th><th>操作</th></tr>
<asp:Repeater id="ValviNix_MenuList" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem, "MenuID") %></td><td><%# DataBinder.Eval(Container.DataItem, "MenuName") %></td><td><%# DataBinder.Eval(Container.DataItem, "MenuUrl") %></td>
<td><%# DataBinder.Eval(Container.DataItem, "MenuKey") %></td><td><%# DataBinder.Eval(Container.DataItem, "IsShow") %></td><td><%# DataBinder.Eval(Container.DataItem, "ShowMode") %></td>
<td><a href="ValviNix_Menu.aspx?ParentID=<%# DataBinder.Eval(Container.DataItem, "MenuID") %>">子菜单</a> <a href="ValviNix_Menu.aspx?ActionType=Edit&amp;MenuID=<%# DataBinder.Eval(Container.DataItem, "MenuID") %>">编辑</a> <a href="ValviNix_Menu.aspx?ActionType=Del&amp;MenuID=<%# DataBinder.Eval(Container.DataItem, "MenuID") %>" onclick="return confirm('确定删除吗？')">删除</a></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<ValviNix:ValviNixSplitPages id="MyValviNixSplitPage" runat="server" />
