<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<div class="box"><asp:Literal id="ActionTitle" runat="server" Text="选择用户组：" /><ValviNix:DropDownGroups id="MyDropDownGroups" runat="server" CanJump="true" />
<asp:Literal id="ActionInfo" runat="server" /></div>
<table class="TableWidth">
<tr><td>浏览版面</td><td><asp:Literal id="UserGroupSetting0" runat="server" /></td><td>查看用户资料</td><td><asp:Literal id="UserGroupSetting1" runat="server" /></td><td>查看他人主题</td><td><asp:Literal id="UserGroupSetting2" runat="server" /></td></tr>
<tr><td>权限3</td><td><asp:Literal id="UserGroupSetting3" runat="server" /></td><td>发表主题</td><td><asp:Literal id="UserGroupSetting4" runat="server" /></td><td>回复自己的主题</td><td><asp:Literal id="UserGroupSetting5" runat="server" /></td></tr>
<tr><td>回复他人的主题</td><td><asp:Literal id="UserGroupSetting6" runat="server" /></td><td>权限7</td><td><asp:Literal id="UserGroupSetting7" runat="server" /></td><td>权限8</td><td><asp:Literal id="UserGroupSetting8" runat="server" /></td></tr>
<tr><td>上传附件</td><td><asp:Literal id="UserGroupSetting9" runat="server" /></td><td>每天上传数</td><td><asp:Literal id="UserGroupSetting10" runat="server" /></td><td>每次上传数</td><td><asp:Literal id="UserGroupSetting11" runat="server" /></td></tr>
<tr><td>附件大小(KB)</td><td><asp:Literal id="UserGroupSetting12" runat="server" /></td><td>发起投票</td><td><asp:Literal id="UserGroupSetting13" runat="server" /></td><td>权限14</td><td><asp:Literal id="UserGroupSetting14" runat="server" /></td></tr>
<tr><td>编辑自己的帖子</td><td><asp:Literal id="UserGroupSetting15" runat="server" /></td><td>删除自己的主题</td><td><asp:Literal id="UserGroupSetting16" runat="server" /></td><td>移动自己的主题</td><td><asp:Literal id="UserGroupSetting17" runat="server" /></td></tr>
<tr><td>锁定自己的主题</td><td><asp:Literal id="UserGroupSetting18" runat="server" /></td><td>权限19</td><td><asp:Literal id="UserGroupSetting19" runat="server" /></td><td>权限20</td><td><asp:Literal id="UserGroupSetting20" runat="server" /></td></tr>
<tr><td>查看论坛事件</td><td><asp:Literal id="UserGroupSetting21" runat="server" /></td><td>删除主题</td><td><asp:Literal id="UserGroupSetting22" runat="server" /></td><td>移动主题</td><td><asp:Literal id="UserGroupSetting23" runat="server" /></td></tr>
<tr><td>锁定主题</td><td><asp:Literal id="UserGroupSetting24" runat="server" /></td><td>版面固顶</td><td><asp:Literal id="UserGroupSetting25" runat="server" /></td><td>总固顶</td><td><asp:Literal id="UserGroupSetting26" runat="server" /></td></tr>
<tr><td>奖励惩罚用户</td><td><asp:Literal id="UserGroupSetting27" runat="server" /></td><td>权限28</td><td><asp:Literal id="UserGroupSetting28" runat="server" /></td><td>编辑他人帖子</td><td><asp:Literal id="UserGroupSetting29" runat="server" /></td></tr>
<tr><td>精华与复制</td><td><asp:Literal id="UserGroupSetting30" runat="server" /></td><td>发布公告</td><td><asp:Literal id="UserGroupSetting31" runat="server" /></td><td>管理公告</td><td><asp:Literal id="UserGroupSetting32" runat="server" /></td></tr>
<tr><td>权限33</td><td><asp:Literal id="UserGroupSetting33" runat="server" /></td><td>权限34</td><td><asp:Literal id="UserGroupSetting34" runat="server" /></td><td>查看IP来源</td><td><asp:Literal id="UserGroupSetting35" runat="server" /></td></tr>
<tr><td>锁定IP</td><td><asp:Literal id="UserGroupSetting36" runat="server" /></td><td>管理用户</td><td><asp:Literal id="UserGroupSetting37" runat="server" /></td><td>权限38</td><td><asp:Literal id="UserGroupSetting38" runat="server" /></td></tr>
<tr><td>权限39</td><td><asp:Literal id="UserGroupSetting39" runat="server" /></td><td>进入隐藏版面</td><td><asp:Literal id="UserGroupSetting40" runat="server" /></td><td>权限41</td><td><asp:Literal id="UserGroupSetting41" runat="server" /></td></tr>
<tr><td>权限42</td><td><asp:Literal id="UserGroupSetting42" runat="server" /></td><td>发短消息</td><td><asp:Literal id="UserGroupSetting43" runat="server" /></td><td>短消息收件人数</td><td><asp:Literal id="UserGroupSetting44" runat="server" /></td></tr>
<tr><td>短消息长度</td><td><asp:Literal id="UserGroupSetting45" runat="server" /></td><td>权限46</td><td><asp:Literal id="UserGroupSetting46" runat="server" /></td><td>管理员上传</td><td><asp:Literal id="UserGroupSetting47" runat="server" /></td></tr>
<tr><td>好友数</td><td><asp:Literal id="UserGroupSetting48" runat="server" /></td><td>专题管理</td><td><asp:Literal id="UserGroupSetting49" runat="server" /></td><td>区固顶</td><td><asp:Literal id="UserGroupSetting50" runat="server" /></td></tr>
<tr><td>使用签名</td><td><asp:Literal id="UserGroupSetting51" runat="server" /></td><td>签名长度</td><td><asp:Literal id="UserGroupSetting52" runat="server" /></td><td>发帖免审核</td><td><asp:Literal id="UserGroupSetting53" runat="server" /></td></tr>
</table>
