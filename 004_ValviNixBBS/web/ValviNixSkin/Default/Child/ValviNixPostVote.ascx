<%@ Control Language="C#" %>
<table class="TableWidth postform">
<!-- #include file="PostFields.inc" -->
<tr class="TableBody1"><td>投票项目<br /><small>每行一项，最多 <asp:Literal id="LitVoteOption" runat="server" /> 项</small></td><td><textarea name="VoteContent" rows="6" cols="60"></textarea></td></tr>
<tr class="TableBody1"><td>投票方式</td><td><label><input type="radio" name="VoteType" value="0" checked="checked" />单选</label> <label><input type="radio" name="VoteType" value="1" />多选</label>
截止 <select name="TimeOut"><option value="0">不限</option><option value="1">一天</option><option value="7" selected="selected">一周</option><option value="30">一月</option><option value="365">一年</option></select></td></tr>
<tr class="TableBody1"><td>投票限制</td><td>文章 <input name="UserPostCount" value="0" size="4" /> 金钱 <input name="UserMoney" value="0" size="4" /> 经验 <input name="UserExperience" value="0" size="4" />
魅力 <input name="UserCP" value="0" size="4" /> 威望 <input name="UserPower" value="0" size="4" /></td></tr>
<tr class="TableBody2"><td></td><td><asp:Button id="Submit" runat="server" Text="发起投票" /></td></tr>
</table>
