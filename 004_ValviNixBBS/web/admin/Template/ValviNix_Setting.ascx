<%@ Control Language="C#" %>
<%@ Register TagPrefix="Admin" Namespace="ValviNix.BBS.Controls.Admin" Assembly="ValviNix.BBS" %>
<h3>论坛基本设置</h3>
<table>
<tr><td>论坛名称</td><td><asp:TextBox id="BBS_Info0" runat="server" /></td></tr>
<tr><td>基本信息1</td><td><asp:TextBox id="BBS_Info1" runat="server" /></td></tr>
<tr><td>基本信息2</td><td><asp:TextBox id="BBS_Info2" runat="server" /></td></tr>
<tr><td>基本信息3</td><td><asp:TextBox id="BBS_Info3" runat="server" /></td></tr>
<tr><td>论坛Logo</td><td><asp:TextBox id="BBS_Info4" runat="server" /></td></tr>
<tr><td>基本信息6</td><td><asp:TextBox id="BBS_Info6" runat="server" /></td></tr>
<tr><td>基本信息7</td><td><asp:TextBox id="BBS_Info7" runat="server" /></td></tr>
<tr><td>基本信息8</td><td><asp:TextBox id="BBS_Info8" runat="server" /></td></tr>
<tr><td>建站日期</td><td><asp:TextBox id="BBS_Info9" runat="server" /></td></tr>
<tr><td>发件人邮箱</td><td><asp:TextBox id="BBS_Info10" runat="server" /></td></tr>
<tr><td>邮件服务器</td><td><asp:TextBox id="BBS_Info11" runat="server" /></td></tr>
<tr><td>邮件用户名</td><td><asp:TextBox id="BBS_Info12" runat="server" /></td></tr>
<tr><td>邮件密码</td><td><asp:TextBox id="BBS_Info13" runat="server" /></td></tr>
<tr><td>TopicCount</td><td><asp:TextBox id="TopicCount" runat="server" /></td></tr>
<tr><td>PostCount</td><td><asp:TextBox id="PostCount" runat="server" /></td></tr>
<tr><td>UserCount</td><td><asp:TextBox id="UserCount" runat="server" /></td></tr>
<tr><td>MaxPostCount</td><td><asp:TextBox id="MaxPostCount" runat="server" /></td></tr>
<tr><td>MaxPostCountDate</td><td><asp:TextBox id="MaxPostCountDate" runat="server" /></td></tr>
<tr><td>MaxOnline</td><td><asp:TextBox id="MaxOnline" runat="server" /></td></tr>
<tr><td>MaxOnlineDate</td><td><asp:TextBox id="MaxOnlineDate" runat="server" /></td></tr>
<tr><td>论坛暂停说明</td><td><asp:TextBox id="BBS_Stop" runat="server" TextMode="MultiLine" Rows="2" Columns="50" /></td></tr>
<tr><td>版权信息</td><td><asp:TextBox id="BBS_Copyright" runat="server" TextMode="MultiLine" Rows="2" Columns="50" /></td></tr>
<tr><td>设置0 论坛状态</td><td><asp:RadioButtonList id="BBS_Setting0" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="1">关闭</asp:ListItem><asp:ListItem Value="0">开放</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置1 论坛语言</td><td><Admin:DropDownLanguage id="BBS_Setting1" runat="server" /></td></tr>
<tr><td>设置2 开放时段</td><td><asp:RadioButtonList id="BBS_Setting2" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置3 开放的小时</td><td><asp:CheckBoxList id="BBS_Setting3" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem><asp:ListItem>6</asp:ListItem><asp:ListItem>7</asp:ListItem><asp:ListItem>8</asp:ListItem><asp:ListItem>9</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem><asp:ListItem>13</asp:ListItem><asp:ListItem>14</asp:ListItem><asp:ListItem>15</asp:ListItem><asp:ListItem>16</asp:ListItem><asp:ListItem>17</asp:ListItem><asp:ListItem>18</asp:ListItem><asp:ListItem>19</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>21</asp:ListItem><asp:ListItem>22</asp:ListItem><asp:ListItem>23</asp:ListItem></asp:CheckBoxList></td></tr>
<tr><td>设置4 </td><td><asp:TextBox id="BBS_Setting4" runat="server" /></td></tr>
<tr><td>设置5 开放注册</td><td><asp:RadioButtonList id="BBS_Setting5" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置6 用户名最短</td><td><asp:TextBox id="BBS_Setting6" runat="server" /></td></tr>
<tr><td>设置7 用户名最长</td><td><asp:TextBox id="BBS_Setting7" runat="server" /></td></tr>
<tr><td>设置8 </td><td><asp:TextBox id="BBS_Setting8" runat="server" /></td></tr>
<tr><td>设置9 </td><td><asp:RadioButtonList id="BBS_Setting9" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置10 密码发到邮箱</td><td><asp:RadioButtonList id="BBS_Setting10" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置11 注册需审核</td><td><asp:RadioButtonList id="BBS_Setting11" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置12 注册发欢迎短信</td><td><asp:RadioButtonList id="BBS_Setting12" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置13 注册发邮件</td><td><asp:RadioButtonList id="BBS_Setting13" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置14 </td><td><asp:TextBox id="BBS_Setting14" runat="server" /></td></tr>
<tr><td>设置15 </td><td><asp:DropDownList id="BBS_Setting15" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>设置16 显示内存占用</td><td><asp:RadioButtonList id="BBS_Setting16" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置17 禁止的Email</td><td><asp:TextBox id="BBS_Setting17" runat="server" /></td></tr>
<tr><td>设置18 发送邮件</td><td><asp:DropDownList id="BBS_Setting18" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>设置19 </td><td><asp:RadioButtonList id="BBS_Setting19" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置20 </td><td><asp:TextBox id="BBS_Setting20" runat="server" /></td></tr>
<tr><td>设置21 </td><td><asp:RadioButtonList id="BBS_Setting21" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置22 </td><td><asp:TextBox id="BBS_Setting22" runat="server" /></td></tr>
<tr><td>设置23 </td><td><asp:TextBox id="BBS_Setting23" runat="server" /></td></tr>
<tr><td>设置24 </td><td><asp:TextBox id="BBS_Setting24" runat="server" /></td></tr>
<tr><td>设置25 </td><td><asp:TextBox id="BBS_Setting25" runat="server" /></td></tr>
<tr><td>设置26 </td><td><asp:RadioButtonList id="BBS_Setting26" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置27 </td><td><asp:RadioButtonList id="BBS_Setting27" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置28 </td><td><asp:RadioButtonList id="BBS_Setting28" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置29 </td><td><asp:RadioButtonList id="BBS_Setting29" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置30 </td><td><asp:TextBox id="BBS_Setting30" runat="server" /></td></tr>
<tr><td>设置31 管理组名称</td><td><asp:TextBox id="BBS_Setting31" runat="server" /></td></tr>
<tr><td>设置32 每页条数</td><td><asp:TextBox id="BBS_Setting32" runat="server" /></td></tr>
<tr><td>设置33 </td><td><asp:TextBox id="BBS_Setting33" runat="server" /></td></tr>
<tr><td>设置34 </td><td><asp:TextBox id="BBS_Setting34" runat="server" /></td></tr>
<tr><td>设置35 </td><td><asp:RadioButtonList id="BBS_Setting35" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置36 </td><td><asp:TextBox id="BBS_Setting36" runat="server" /></td></tr>
<tr><td>设置37 </td><td><asp:TextBox id="BBS_Setting37" runat="server" /></td></tr>
<tr><td>设置38 </td><td><asp:TextBox id="BBS_Setting38" runat="server" /></td></tr>
<tr><td>设置39 </td><td><asp:RadioButtonList id="BBS_Setting39" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置40 </td><td><asp:RadioButtonList id="BBS_Setting40" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置41 </td><td><asp:RadioButtonList id="BBS_Setting41" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置42 </td><td><asp:RadioButtonList id="BBS_Setting42" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置43 </td><td><asp:RadioButtonList id="BBS_Setting43" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置44 </td><td><asp:RadioButtonList id="BBS_Setting44" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置45 </td><td><asp:RadioButtonList id="BBS_Setting45" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置46 </td><td><asp:TextBox id="BBS_Setting46" runat="server" /></td></tr>
<tr><td>设置47 </td><td><asp:TextBox id="BBS_Setting47" runat="server" /></td></tr>
<tr><td>设置48 </td><td><asp:TextBox id="BBS_Setting48" runat="server" /></td></tr>
<tr><td>设置49 </td><td><asp:RadioButtonList id="BBS_Setting49" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置50 上传目录</td><td><asp:TextBox id="BBS_Setting50" runat="server" /></td></tr>
<tr><td>设置51 </td><td><asp:TextBox id="BBS_Setting51" runat="server" /></td></tr>
<tr><td>设置52 </td><td><asp:TextBox id="BBS_Setting52" runat="server" /></td></tr>
<tr><td>设置53 </td><td><asp:TextBox id="BBS_Setting53" runat="server" /></td></tr>
<tr><td>设置54 图片水印</td><td><asp:RadioButtonList id="PicDrawSetting0" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:RadioButtonList><asp:TextBox id="PicDrawSetting1" runat="server" /><asp:DropDownList id="PicDrawSetting2" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem></asp:DropDownList><asp:RadioButtonList id="PicDrawSetting3" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList><asp:TextBox id="PicDrawSetting4" runat="server" Columns="4" /><asp:TextBox id="PicDrawSetting5" runat="server" Columns="4" /></td></tr>
<tr><td>设置55 注册确认码</td><td><asp:RadioButtonList id="BBS_Setting55" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置56 </td><td><asp:RadioButtonList id="BBS_Setting56" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置57 登陆确认码</td><td><asp:RadioButtonList id="BBS_Setting57" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置58 登陆尝试次数</td><td><asp:TextBox id="BBS_Setting58" runat="server" /></td></tr>
<tr><td>设置59 </td><td><asp:RadioButtonList id="BBS_Setting59" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置60 </td><td><asp:TextBox id="BBS_Setting60" runat="server" /></td></tr>
<tr><td>设置61 </td><td><asp:RadioButtonList id="BBS_Setting61" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置62 </td><td><asp:TextBox id="BBS_Setting62" runat="server" /></td></tr>
<tr><td>设置63 </td><td><asp:RadioButtonList id="BBS_Setting63" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置64 </td><td><asp:RadioButtonList id="BBS_Setting64" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置65 </td><td><asp:TextBox id="BBS_Setting65" runat="server" /></td></tr>
<tr><td>设置66 </td><td><asp:DropDownList id="BBS_Setting66" runat="server"><asp:ListItem Value="0">0</asp:ListItem><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>设置67 </td><td><asp:RadioButtonList id="BBS_Setting67" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置68 </td><td><asp:TextBox id="BBS_Setting68" runat="server" /></td></tr>
<tr><td>设置69 </td><td><asp:TextBox id="BBS_Setting69" runat="server" /></td></tr>
<tr><td>设置70 </td><td><asp:RadioButtonList id="BBS_Setting70" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置71 </td><td><asp:RadioButtonList id="BBS_Setting71" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置72 </td><td><asp:RadioButtonList id="BBS_Setting72" RepeatLayout="Flow" RepeatDirection="Horizontal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>设置73 </td><td><asp:TextBox id="BBS_Setting73" runat="server" /></td></tr>
</table>
<input type="hidden" name="BBS_Info5" value="<%= HttpUtility.HtmlEncode(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[5,0]) %>" />
<% for (int i = 74; i <= 100; i++) { %><input type="hidden" name="BBS_Setting<%= i %>" value="<%= HttpUtility.HtmlEncode(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[i,1]) %>" /><% } %>
<asp:Button id="Submit" Text="保存设置" runat="server" />
