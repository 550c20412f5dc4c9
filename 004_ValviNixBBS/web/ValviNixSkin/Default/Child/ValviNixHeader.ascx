<%@ Control Language="C#" %>
<script type="text/javascript">
function openScript(url, width, height) { window.open(url, '_blank', 'width=' + width + ',height=' + height + ',resizable=yes,scrollbars=yes'); }
function showmenu(e, html) { var m = document.getElementById('popmenu'); m.innerHTML = html; m.style.left = (e.pageX || 0) + 'px'; m.style.top = ((e.pageY || 0) + 10) + 'px'; m.style.display = 'block'; }
document.onclick = function (e) { var m = document.getElementById('popmenu'); if (m && !(e.target && e.target.onmouseover)) m.style.display = 'none'; };
</script>
<div id="popmenu" style="display:none;position:absolute;background:#fff;border:1px solid #999;"></div>
<h2><%= ValviNix.BBS.Globals.ValviNixSkin.GetTitle(" - ") %></h2>
<div><%= ValviNix.BBS.Globals.ValviNixSkin.GetBanner() %></div>
