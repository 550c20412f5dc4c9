<%@ Control Language="C#" %>
<%@ Register TagPrefix="ValviNix" Namespace="ValviNix.BBS.Controls" Assembly="ValviNix.BBS" %>
<!-- #include file="Chrome.inc" -->
<div class="notice"><ValviNix:ValviNixShowNotice runat="server" /></div>
<ValviNix:ValviNixManager runat="server" />
<ValviNix:ValviNixLogin runat="server" ControlType="Quick" SkinFileName="ValviNixQuickLogin.ascx" />
<ValviNix:ValviNixIsLogin runat="server" />
<ValviNix:ValviNixNotLogin runat="server" />
<ValviNix:ValviNixForumGroups runat="server" />
<div class="box"><ValviNix:ValviNixOnline runat="server" /><ValviNix:ValviNixShowOnline runat="server" /></div>
<div class="box"><ValviNix:ValviNixSystemInfo runat="server" /></div>
<div class="box">友情链接：<script type="text/plain" id="LinkData"><ValviNix:ValviNixLink runat="server" /></script><script type="text/javascript">
// Each link is name$?&!@readme$?&!@url$?&!@logo$?&!@IsLogo, links joined by !@#%|.
(function () { var rows = document.getElementById('LinkData').text.split('!@#%|'), html = [];
  for (var i = 0; i < rows.length; i++) { var f = rows[i].split('$?&!@'); if (f.length < 5) continue;
    html.push('<a href="' + f[2] + '" title="' + f[1] + '" target="_blank">' + (f[4] == '1' ? '<img src="' + f[3] + '" alt="' + f[0] + '" border="0" />' : f[0]) + '</a>'); }
  document.write(html.join(' ')); })();
</script></div>
<div class="box"><ValviNix:ValviNixBrowser runat="server" /></div>
<ValviNix:ValviNixFooter runat="server" />
