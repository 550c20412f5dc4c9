<%@ Control Language="C#" %>
<div class="box">用户列表：<asp:HyperLink id="HYAll" runat="server" Text="所有用户" /> | <asp:HyperLink id="HYTop100" runat="server" Text="发帖最多100" />
| <asp:HyperLink id="HYEnd100" runat="server" Text="发帖最少100" /> | <asp:HyperLink id="HY24HLogin" runat="server" Text="24小时内登陆" />
| <asp:HyperLink id="HY24HReg" runat="server" Text="24小时内注册" /> | <asp:HyperLink id="HYWaitFor" runat="server" Text="禁言用户" />
| <asp:HyperLink id="HYMaster" runat="server" Text="管理组" /> | <asp:HyperLink id="HYLock3" runat="server" Text="屏蔽用户" />
| <asp:HyperLink id="HYLock" runat="server" Text="锁定用户" /> | <asp:HyperLink id="HYUnitUser" runat="server" Text="注册用户组" />
| <asp:HyperLink id="HYSpecilUser" runat="server" Text="特殊权限用户" /></div>
