-- resource_siori.sqlite : story and talk master data of siori (Util.getCharaResourceDB()).
-- Opened by MSTstageClient, MSTstageReleaseClient, Local_homeClient, MSTscriptversionClient and
-- FreeStageClient (talk challenge lines, tbName of MSTfree category 20).

-- Story stages. IDs starting with E are endings. coin = price to open the stage; level picks the
-- MSTtypingTime row; missCnt = misses allowed. x/y = column (1-4) and row on the scenario chart,
-- con1X/con2X = columns the chart draws lines to (0 = none), con1Y/con2Y = their rows.
CREATE TABLE MSTstage (
  no          INTEGER PRIMARY KEY AUTOINCREMENT,
  stageID     TEXT    NOT NULL DEFAULT '',
  name        TEXT    NOT NULL DEFAULT '',
  description TEXT    NOT NULL DEFAULT '',
  coin        INTEGER NOT NULL DEFAULT 0,
  level       INTEGER NOT NULL DEFAULT 1,
  missCnt     INTEGER NOT NULL DEFAULT 0,
  imgPath     TEXT    NOT NULL DEFAULT '',
  x           INTEGER NOT NULL DEFAULT 0,
  y           INTEGER NOT NULL DEFAULT 0,
  con1X       INTEGER NOT NULL DEFAULT 0,
  con1Y       INTEGER NOT NULL DEFAULT 0,
  con2X       INTEGER NOT NULL DEFAULT 0,
  con2Y       INTEGER NOT NULL DEFAULT 0
);

-- Which stage follows a cleared stage (StageResultViewController.nextStage). The total is the
-- sum of tb_tmpStage.score, i.e. the rank points of the stages played so far in this
-- playthrough (C 1, B 10, A 30, S 50). releaseScore1 = 0: always okNextID. Otherwise
-- total >= releaseScore1: okNextID; total >= releaseScore2: ng1NextID; else ng2NextID.
CREATE TABLE MSTstageRelease (
  no            INTEGER PRIMARY KEY AUTOINCREMENT,
  stageID       TEXT    NOT NULL DEFAULT '',
  releaseScore1 INTEGER NOT NULL DEFAULT 0,
  releaseScore2 INTEGER NOT NULL DEFAULT 0,
  okNextID      TEXT    NOT NULL DEFAULT '',
  ng1NextID     TEXT    NOT NULL DEFAULT '',
  ng2NextID     TEXT    NOT NULL DEFAULT ''
);

-- Home screen voices: pattern 1 = idle (every 15 s), pattern 2 = tap on the character.
-- filePath is a sound under Resources sound/voice/homeVoice/.
CREATE TABLE tb_homevoice (
  no        INTEGER PRIMARY KEY AUTOINCREMENT,
  voiceText TEXT    NOT NULL DEFAULT '',
  filePath  TEXT    NOT NULL DEFAULT '',
  pattern   INTEGER NOT NULL DEFAULT 0
);

-- Script versions of the stages (MSTscriptversionClient).
CREATE TABLE app_scriptVersion (
  no      INTEGER PRIMARY KEY AUTOINCREMENT,
  stageID TEXT NOT NULL DEFAULT '',
  version TEXT NOT NULL DEFAULT ''
);

-- Talk challenge lines, one table per talk group (MSTfree category 20, categoryNo 1-3).
-- no = line number 1.. (the list row index + 1 and tb_sysFree stageNo); categoryNo = the group;
-- value1(+value2+value3) is shown and is the list title; sub1(/sub2/sub3) is typed (ASCII
-- romaji); voicePath = talk voice file <persistent>/talkvoice/siori/<voicePath>.mp3, downloaded
-- from talk_download/siori/<voicePath>.mp3.
CREATE TABLE tb_talk1 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tb_talk2 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tb_talk3 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);

INSERT INTO MSTstage (stageID, name, description, coin, level, missCnt, imgPath, x, y, con1X, con1Y, con2X, con2Y)
  VALUES ('A0010', '図書室の第1話', '図書委員の彼女', 0, 1, 3, 'story_siori_a0010', 1, 1, 1, 2, 2, 2);
INSERT INTO MSTstage (stageID, name, description, coin, level, missCnt, imgPath, x, y, con1X, con1Y, con2X, con2Y)
  VALUES ('A0020', '図書室の第2話', '栞とふたりで', 500, 2, 3, 'story_siori_a0020', 1, 2, 2, 3, 0, 0);
INSERT INTO MSTstage (stageID, name, description, coin, level, missCnt, imgPath, x, y, con1X, con1Y, con2X, con2Y)
  VALUES ('A0030', '雨の日の第2話', 'すれちがう想い', 0, 2, 3, 'story_siori_a0030', 2, 2, 2, 3, 0, 0);
INSERT INTO MSTstage (stageID, name, description, coin, level, missCnt, imgPath, x, y, con1X, con1Y, con2X, con2Y)
  VALUES ('E0100', '桜のエンディング', '桜の約束', 0, 1, 0, 'story_siori_e0100', 2, 3, 0, 0, 0, 0);

INSERT INTO MSTstageRelease (stageID, releaseScore1, releaseScore2, okNextID, ng1NextID, ng2NextID)
  VALUES ('A0010', 30, 10, 'A0020', 'A0030', 'A0030');
INSERT INTO MSTstageRelease (stageID, releaseScore1, releaseScore2, okNextID, ng1NextID, ng2NextID)
  VALUES ('A0020', 0, 0, 'E0100', 'E0100', 'E0100');
INSERT INTO MSTstageRelease (stageID, releaseScore1, releaseScore2, okNextID, ng1NextID, ng2NextID)
  VALUES ('A0030', 0, 0, 'E0100', 'E0100', 'E0100');

INSERT INTO tb_homevoice (voiceText, filePath, pattern) VALUES ('あ、先輩。本、読み終わりました？', 'siori_wait01', 1);
INSERT INTO tb_homevoice (voiceText, filePath, pattern) VALUES ('静かな時間って、好きです', 'siori_wait02', 1);
INSERT INTO tb_homevoice (voiceText, filePath, pattern) VALUES ('ひゃっ！び、びっくりしました', 'siori_tap01', 2);
INSERT INTO tb_homevoice (voiceText, filePath, pattern) VALUES ('な、なんですか？', 'siori_tap02', 2);

INSERT INTO app_scriptVersion (stageID, version) VALUES ('A0010', '1.0.0');
INSERT INTO app_scriptVersion (stageID, version) VALUES ('A0020', '1.0.0');
INSERT INTO app_scriptVersion (stageID, version) VALUES ('A0030', '1.0.0');
INSERT INTO app_scriptVersion (stageID, version) VALUES ('E0100', '1.0.0');

INSERT INTO tb_talk1 (no, categoryNo, voicePath, value1, value2, sub1, sub2) VALUES (1, 1, 'siori_talk_1_1', 'こんにちは', '', 'konnichiha', '');
INSERT INTO tb_talk1 (no, categoryNo, voicePath, value1, value2, sub1, sub2) VALUES (2, 1, 'siori_talk_1_2', '本が好き', 'あなたは？', 'hongasuki', 'anataha');
INSERT INTO tb_talk2 (no, categoryNo, voicePath, value1, value2, sub1, sub2) VALUES (1, 2, 'siori_talk_2_1', '図書室では', '', 'toshoshitsudeha', '');
INSERT INTO tb_talk2 (no, categoryNo, voicePath, value1, value2, sub1, sub2) VALUES (2, 2, 'siori_talk_2_2', '静かにね', '', 'shizukanine', '');
INSERT INTO tb_talk3 (no, categoryNo, voicePath, value1, value2, sub1, sub2) VALUES (1, 3, 'siori_talk_3_1', '秘密です', '', 'himitsudesu', '');
INSERT INTO tb_talk3 (no, categoryNo, voicePath, value1, value2, sub1, sub2) VALUES (2, 3, 'siori_talk_3_2', 'ありがとう', '', 'arigatou', '');
