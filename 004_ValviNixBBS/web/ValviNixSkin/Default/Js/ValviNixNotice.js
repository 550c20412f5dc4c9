// Announcement ticker: shows the messages the page wrote into messages[].
document.write(messages.length ? messages.join(' &nbsp; ') : '');
