// Floating advertisement: move_ad(html, link, width, height) shows the ad in a fixed box.
function move_ad(html, link, width, height) {
  document.write('<div style="position:fixed;right:8px;bottom:8px;width:' + width + 'px;height:' + height + 'px"><a href="' + link + '" target="_blank">' + html + '</a></div>');
}
