-- ValviNixBBS browser-agent database (SQLite): unknown User-Agent strings logged by 005_ValviNixBrowser
-- when WriteAgent=1. Make it: sqlite3 ValviNixAgent.db < ValviNixAgent.sql (web.config AgentDataBase=
-- /Database/ValviNixAgent.db). Declared types as in ValviNixBBS.sql (INTEGER = Jet Long, TEXT = Jet text).

CREATE TABLE ValviNixAgent (
  AgentID INTEGER PRIMARY KEY AUTOINCREMENT, ValviNixAgent TEXT COLLATE NOCASE);
