<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<h3>积分设置</h3>
<p>编辑版面：<ValviNix:DropDownForum id="MySelectDropDownForum" Text="全局积分" CanJump="true" Url="ValviNix_Wealth.aspx?ForumID=" runat="server" /></p>
<table>
<tr><th></th><th>金钱</th><th>经验</th><th>魅力</th></tr>
<tr><td>注册</td><td><asp:TextBox id="BBS_UserSetting0" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting6" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting12" Columns="5" runat="server" /></td></tr>
<tr><td>登陆</td><td><asp:TextBox id="BBS_UserSetting1" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting7" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting13" Columns="5" runat="server" /></td></tr>
<tr><td>发表主题</td><td><asp:TextBox id="BBS_UserSetting2" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting8" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting14" Columns="5" runat="server" /></td></tr>
<tr><td>回复</td><td><asp:TextBox id="BBS_UserSetting3" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting9" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting15" Columns="5" runat="server" /></td></tr>
<tr><td>精华</td><td><asp:TextBox id="BBS_UserSetting4" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting10" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting16" Columns="5" runat="server" /></td></tr>
<tr><td>被删除</td><td><asp:TextBox id="BBS_UserSetting5" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting11" Columns="5" runat="server" /></td><td><asp:TextBox id="BBS_UserSetting17" Columns="5" runat="server" /></td></tr>
<tr><td>保存到</td><td colspan="3"><asp:CheckBox id="IsDefault" Text="全局" runat="server" /> 以及版面：<ValviNix:DropDownForum id="MyDropDownForum" Name="SaveForum" Text="" SelectionMode="Multiple" Size="5" runat="server" /></td></tr>
<tr><td colspan="4"><asp:Button id="Submit" Text="保存积分" runat="server" /></td></tr>
</table>
