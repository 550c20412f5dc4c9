<%@ Control Language="C#" %>
<table class="TableWidth">
<tr class="TableBody1"><td rowspan="6"><asp:Literal id="UserFace" runat="server" /></td><td>性别</td><td><asp:Literal id="UserSex" runat="server" /></td><td>生日</td><td><asp:Literal id="UserBirthday" runat="server" /></td></tr>
<tr class="TableBody2"><td>Email</td><td><asp:Literal id="UserEmail" runat="server" /></td><td>主页</td><td><asp:Literal id="HomePage" runat="server" /></td></tr>
<tr class="TableBody1"><td>QQ</td><td><asp:Literal id="UserQQ" runat="server" /></td><td>ICQ / MSN</td><td><asp:Literal id="UserICQ" runat="server" /> / <asp:Literal id="UserMSN" runat="server" /></td></tr>
<tr class="TableBody2"><td>等级</td><td><asp:Literal id="UserGrade" runat="server" /></td><td>门派</td><td><asp:Literal id="UserClassName" runat="server" /></td></tr>
<tr class="TableBody1"><td>状态</td><td><asp:Literal id="UserStats" runat="server" /></td><td>在线时间</td><td><asp:Literal id="UserOnlineTime" runat="server" /></td></tr>
<tr class="TableBody2"><td>注册时间</td><td><asp:Literal id="UserRegTime" runat="server" /></td><td>最后登陆</td><td><asp:Literal id="UserLastLogin" runat="server" /> (<asp:Literal id="UserLoginNum" runat="server" /> 次)</td></tr>
<tr class="TableBody1"><td>帖子</td><td>发帖 <asp:Literal id="UserPostNum" runat="server" />，精华 <asp:Literal id="UserBestTopic" runat="server" /></td><td>被删</td><td><asp:Literal id="UserDelNum" runat="server" /> (<asp:Literal id="UserDelCount" runat="server" />)</td></tr>
<tr class="TableBody2"><td>金钱 / 经验</td><td><asp:Literal id="UserMoney" runat="server" /> (<asp:Literal id="UserMoneyCount" runat="server" />) / <asp:Literal id="UserExperience" runat="server" /></td><td>管理版面</td><td colspan="2"><asp:Literal id="ForumMasterList" runat="server" /></td></tr>
<tr class="TableBody1"><td>真实姓名</td><td><asp:Literal id="UserInfo0" runat="server" /></td><td>国家 / 省份 / 城市</td><td colspan="2"><asp:Literal id="UserInfo1" runat="server" /> <asp:Literal id="UserInfo2" runat="server" /> <asp:Literal id="UserInfo3" runat="server" /></td></tr>
<tr class="TableBody2"><td>电话</td><td><asp:Literal id="UserInfo4" runat="server" /></td><td>地址</td><td colspan="2"><asp:Literal id="UserInfo5" runat="server" /></td></tr>
<tr class="TableBody1"><td>生肖 / 血型 / 星座</td><td><asp:Literal id="UserInfo6" runat="server" /> <asp:Literal id="UserInfo7" runat="server" /> <asp:Literal id="UserInfo8" runat="server" /></td><td>信仰 / 职业 / 婚姻</td><td colspan="2"><asp:Literal id="UserInfo9" runat="server" /> <asp:Literal id="UserInfo10" runat="server" /> <asp:Literal id="UserInfo11" runat="server" /></td></tr>
<tr class="TableBody2"><td>毕业学校</td><td><asp:Literal id="UserInfo12" runat="server" /></td><td>性格</td><td colspan="2"><asp:Literal id="UserInfo13" runat="server" /></td></tr>
<tr class="TableBody1"><td>自我介绍</td><td colspan="4"><asp:Literal id="UserInfo14" runat="server" /></td></tr>
</table>
