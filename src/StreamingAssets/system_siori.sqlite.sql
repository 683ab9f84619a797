-- system_siori.sqlite : story progress of siori (Util.getCharaSystemDB()).
-- Opened by tmpStageClient, SysStageListClient and ScriptVersionClient.

-- Stages reached in the current playthrough. "no" is AUTOINCREMENT: tmpStageClient orders by it
-- (newest = current stage) and EndingViewController resets it through sqlite_sequence.
-- score holds the rank points of the play (1 C, 10 B, 30 A, 50 S; 0 = not played yet).
CREATE TABLE tb_tmpStage (
  no      INTEGER PRIMARY KEY AUTOINCREMENT,
  stageID TEXT    NOT NULL DEFAULT '',
  score   INTEGER NOT NULL DEFAULT 0
);

-- Clear records: category 1 = story stage, 2 = ending seen. rank holds rank points.
CREATE TABLE tb_sysStageList (
  no         INTEGER PRIMARY KEY AUTOINCREMENT,
  category   INTEGER NOT NULL DEFAULT 0,
  stageID    TEXT    NOT NULL DEFAULT '',
  score      INTEGER NOT NULL DEFAULT 0,
  createDate TEXT    NOT NULL DEFAULT '',
  rank       INTEGER NOT NULL DEFAULT 0
);

-- Version of each downloaded stage script (from its VERSION row).
CREATE TABLE tb_scriptversion (
  no      INTEGER PRIMARY KEY AUTOINCREMENT,
  stageID TEXT NOT NULL DEFAULT '',
  version TEXT NOT NULL DEFAULT ''
);

-- A new player starts at the first stage.
INSERT INTO tb_tmpStage (stageID, score) VALUES ('A0010', 0);
