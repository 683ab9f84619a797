-- resource.sqlite : shared master data.
-- Opened by AddonClient, MSTtypingTimeClient, MSTCGlistClient and DBversionClient.

-- Store products. ShopViewController lists category 1 (SP coins). product_id is compared
-- without case (the shop looks it up with the first letter upper-cased, see finishAddData).
CREATE TABLE MSTaddon (
  no         INTEGER PRIMARY KEY AUTOINCREMENT,
  name       TEXT    NOT NULL DEFAULT '',
  category   INTEGER NOT NULL DEFAULT 0,
  product_id TEXT    NOT NULL DEFAULT '' COLLATE NOCASE,
  addCoin    INTEGER NOT NULL DEFAULT 0
);

-- Typing time limits in seconds per level (BasePlayController.setTypingTime):
-- time1 for readings of 10+ letters, time2 7-9, time3 5-6, time4 under 5.
-- A sentence finished with at least half of its time left is "perfect", with a quarter to
-- a half left "good", otherwise "bad"; running out is a miss.
CREATE TABLE MSTtypingTime (
  no    INTEGER PRIMARY KEY AUTOINCREMENT,
  level INTEGER NOT NULL DEFAULT 0,
  time1 INTEGER NOT NULL DEFAULT 0,
  time2 INTEGER NOT NULL DEFAULT 0,
  time3 INTEGER NOT NULL DEFAULT 0,
  time4 INTEGER NOT NULL DEFAULT 0
);

-- Gallery pictures per character (charaID 10 risa, 20 siori). name is the bg image and the key
-- written by the INSCG script command; sub is an optional second picture.
CREATE TABLE MSTcglist (
  no      INTEGER PRIMARY KEY AUTOINCREMENT,
  charaID INTEGER NOT NULL DEFAULT 0,
  name    TEXT    NOT NULL DEFAULT '',
  sub     TEXT    NOT NULL DEFAULT '',
  detail  TEXT    NOT NULL DEFAULT ''
);

-- Resource database version (DBversionClient).
CREATE TABLE app_version (
  no      INTEGER PRIMARY KEY AUTOINCREMENT,
  version TEXT NOT NULL DEFAULT ''
);

INSERT INTO MSTaddon (name, category, product_id, addCoin) VALUES ('SPコイン10枚', 1, 'typing_heart1', 10);
INSERT INTO MSTaddon (name, category, product_id, addCoin) VALUES ('SPコイン30枚', 1, 'typing_heart2', 30);
INSERT INTO MSTaddon (name, category, product_id, addCoin) VALUES ('SPコイン60枚', 1, 'typing_heart3', 60);

INSERT INTO MSTtypingTime (level, time1, time2, time3, time4) VALUES (1, 12, 10, 8, 6);
INSERT INTO MSTtypingTime (level, time1, time2, time3, time4) VALUES (2, 10, 8, 6, 5);
INSERT INTO MSTtypingTime (level, time1, time2, time3, time4) VALUES (3, 8, 6, 5, 4);

INSERT INTO MSTcglist (charaID, name, sub, detail) VALUES (10, 'cg_risa_01', '', '放課後の生徒会室');
INSERT INTO MSTcglist (charaID, name, sub, detail) VALUES (10, 'cg_risa_02', 'cg_risa_02b', '卒業式の日');
INSERT INTO MSTcglist (charaID, name, sub, detail) VALUES (20, 'cg_siori_01', '', '放課後の教室');
INSERT INTO MSTcglist (charaID, name, sub, detail) VALUES (20, 'cg_siori_02', 'cg_siori_02b', '桜の下で');

INSERT INTO app_version (version) VALUES ('1.0.0');
