-- system.sqlite : shared player data (all characters).
-- Opened by SystemClient, SysFreeClient, CGlistClient and SysTimeAttackClient.

-- Settings: a single row. Every UPDATE in SystemClient has no WHERE clause.
CREATE TABLE tb_system (
  pub_id           INTEGER PRIMARY KEY,
  coin             INTEGER NOT NULL DEFAULT 0,
  spcoin           INTEGER NOT NULL DEFAULT 0,
  flg_ed           INTEGER NOT NULL DEFAULT 0,
  name             TEXT    NOT NULL DEFAULT '',
  db_version       TEXT    NOT NULL DEFAULT '',
  resource_version TEXT    NOT NULL DEFAULT ''
);

-- Free-play progress. getFlg: 0 locked, 1 added, 2 unlocked/cleared, 3 voice heard.
-- category 0 = game mode list (categoryNo 1 free mode, 2 talk challenge, 3 score attack; stageNo 0)
-- category 1 = free-mode difficulty headers (stageNo 0)
-- category 2 = free-mode stages (categoryNo = difficulty, stageNo 1..)
-- category 3 = score attack stages
-- category 10 / 20 = talk groups owned by risa / siori (stageNo 0)
-- category 11 / 21 = talk lines of risa / siori (categoryNo = group, stageNo = line "no")
CREATE TABLE tb_sysFree (
  no         INTEGER PRIMARY KEY AUTOINCREMENT,
  category   INTEGER NOT NULL DEFAULT 0,
  categoryNo INTEGER NOT NULL DEFAULT 0,
  stageNo    INTEGER NOT NULL DEFAULT 0,
  getFlg     INTEGER NOT NULL DEFAULT 0
);

-- Unlocked gallery pictures, by MSTcglist.name.
CREATE TABLE tb_cglist (
  no   INTEGER PRIMARY KEY AUTOINCREMENT,
  name TEXT NOT NULL DEFAULT ''
);

-- Best score attack score per (category, categoryNo).
CREATE TABLE tb_timeattack (
  no         INTEGER PRIMARY KEY AUTOINCREMENT,
  category   INTEGER NOT NULL DEFAULT 0,
  categoryNo INTEGER NOT NULL DEFAULT 0,
  score      INTEGER NOT NULL DEFAULT 0
);

-- A new player.
INSERT INTO tb_system (pub_id, coin, spcoin, flg_ed, name, db_version, resource_version)
  VALUES (1, 3000, 12, 0, 'ゲスト', '1.0.0', '1.0.0');

-- Game modes: free mode open; talk challenge and score attack stay locked (getFlg 0) until the
-- first ending, where EndingViewController runs updateStage(0,2,0) and updateStage(0,3,0).
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (0, 1, 0, 2);
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (0, 2, 0, 0);
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (0, 3, 0, 0);
-- Free mode: difficulty 1 (イージー) open, with its first stage added.
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (1, 1, 0, 2);
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (2, 1, 1, 1);
-- Score attack stage 1 open (shown once the mode itself is unlocked).
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (3, 1, 0, 2);
-- Talk challenge: the free first group of each character is owned, its first line added
-- (the same two rows SysFreeClient.insertAddStage writes after a purchase).
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (10, 1, 0, 2);
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (11, 1, 1, 1);
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (20, 1, 0, 2);
INSERT INTO tb_sysFree (category, categoryNo, stageNo, getFlg) VALUES (21, 1, 1, 1);
