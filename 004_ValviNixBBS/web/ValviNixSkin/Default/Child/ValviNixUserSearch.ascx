<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<table class="TableWidth postform"><tr><th colspan="2">查找用户</th></tr>
<tr><td>最多显示</td><td><asp:TextBox id="MaxList" runat="server" Text="100" Columns="6" /></td></tr>
<tr><td>用户名</td><td><asp:TextBox id="UserName" runat="server" /> <asp:CheckBox id="ChkUserName" runat="server" Text="完全匹配" /></td></tr>
<tr><td>用户组 / 等级</td><td><ValviNix:DropDownGroups runat="server" Text="所有用户组" /> <Admin:DropDownGrade runat="server" Text="所有等级" /></td></tr>
<tr><td>Email / 即时通讯</td><td><asp:TextBox id="UserEmail" runat="server" /> <asp:TextBox id="UserIM" runat="server" /></td></tr>
<tr><td>IP / 头衔</td><td><asp:TextBox id="UserLastIP" runat="server" /> <asp:TextBox id="UserTitle" runat="server" /></td></tr>
<tr><td>签名 / 真实姓名</td><td><asp:TextBox id="UserSign" runat="server" /> <asp:TextBox id="UserReal" runat="server" /></td></tr>
<tr><td>登陆次数</td><td><select name="LoginNum"><option value="1">多于</option><option value="0">少于</option></select> <asp:TextBox id="LoginSearch" runat="server" Columns="6" /> 次</td></tr>
<tr><td>未登陆</td><td><select name="NotLoginNum"><option value="1">多于</option><option value="0">少于</option></select> <asp:TextBox id="NotLoginSearch" runat="server" Columns="6" /> 天</td></tr>
<tr><td>注册</td><td><select name="RegNum"><option value="1">多于</option><option value="0">少于</option></select> <asp:TextBox id="RegSearch" runat="server" Columns="6" /> 天</td></tr>
<tr><td>发帖数</td><td><select name="PostNum"><option value="1">多于</option><option value="0">少于</option></select> <asp:TextBox id="PostSearch" runat="server" Columns="6" /> 篇</td></tr>
<tr><td></td><td><asp:Button id="Submit" runat="server" Text="查 找" /></td></tr></table>
