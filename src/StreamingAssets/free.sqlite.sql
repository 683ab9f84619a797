-- free.sqlite : free-play master data (MSTfreeClient) and the question tables of free mode and
-- score attack (FreeStageClient("free.sqlite"), FreePlayViewController modes 2 and 4).
-- Talk challenge lines are not here: they live in resource_<chara>.sqlite (tb_talk1..3).

-- category 0  : game mode list, in this order (row 1 free mode, row 2 talk challenge, row 3 score
--               attack); lock flags are tb_sysFree (0, categoryNo, 0).
-- category 1  : free-mode difficulties (categoryNo 1, 2; stageNo 0).
-- category 2  : free-mode stages (categoryNo = difficulty, stageNo 1..); tbName = question table.
--               They must cost nothing: SysFreeClient.insertStage only opens free next stages.
-- category 3  : score attack stages.
-- category 10 : talk groups of risa, 20 : talk groups of siori (stageNo 0); tbName is a table in
--               that character's resource database; level picks the typing time.
CREATE TABLE MSTfree (
  no         INTEGER PRIMARY KEY AUTOINCREMENT,
  category   INTEGER NOT NULL DEFAULT 0,
  categoryNo INTEGER NOT NULL DEFAULT 0,
  stageNo    INTEGER NOT NULL DEFAULT 0,
  level      INTEGER NOT NULL DEFAULT 1,
  useCoin    INTEGER NOT NULL DEFAULT 0,
  useSPCoin  INTEGER NOT NULL DEFAULT 0,
  questCnt   INTEGER NOT NULL DEFAULT 0,
  missCnt    INTEGER NOT NULL DEFAULT 0,
  name       TEXT    NOT NULL DEFAULT '',
  tbName     TEXT    NOT NULL DEFAULT ''
);

INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (0, 1, 0, 1, 0, 0, 0, 0, 'フリーモード', '');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (0, 2, 0, 1, 0, 0, 0, 0, 'トークチャレンジ', '');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (0, 3, 0, 1, 0, 0, 0, 0, 'スコアアタック', '');

INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (1, 1, 0, 1, 0, 0, 0, 0, 'イージー', '');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (1, 2, 0, 2, 0, 0, 0, 0, 'ノーマル', '');

INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (2, 1, 1, 1, 0, 0, 3, 3, 'ステージ1', 'tb_free_1_1');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (2, 1, 2, 1, 0, 0, 3, 3, 'ステージ2', 'tb_free_1_2');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (2, 2, 1, 2, 0, 0, 3, 2, 'ステージ1', 'tb_free_2_1');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (2, 2, 2, 2, 0, 0, 3, 2, 'ステージ2', 'tb_free_2_2');

INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (3, 1, 0, 2, 0, 0, 5, 3, 'スコアアタック1', 'tb_score_1');

INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (10, 1, 0, 1, 0, 0, 1, 1, 'はじめての会話', 'tb_talk1');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (10, 2, 0, 1, 500, 0, 1, 1, '放課後の約束', 'tb_talk2');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (10, 3, 0, 1, 0, 5, 1, 1, 'ふたりの秘密', 'tb_talk3');

INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (20, 1, 0, 1, 0, 0, 1, 1, 'はじめまして', 'tb_talk1');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (20, 2, 0, 1, 500, 0, 1, 1, '図書室で', 'tb_talk2');
INSERT INTO MSTfree (category, categoryNo, stageNo, level, useCoin, useSPCoin, questCnt, missCnt, name, tbName) VALUES (20, 3, 0, 1, 0, 5, 1, 1, '内緒の話', 'tb_talk3');

-- Question tables: value1 is shown, sub1 (the lower-case ASCII romaji, also shown) is what the
-- player types, one letter at a time. value2/3 and sub2/3 are empty: one sentence per question.
CREATE TABLE tb_free_1_1 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tb_free_1_2 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tb_free_2_1 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tb_free_2_2 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);
CREATE TABLE tb_score_1 (
  no INTEGER PRIMARY KEY AUTOINCREMENT, categoryNo INTEGER NOT NULL DEFAULT 0,
  voicePath TEXT NOT NULL DEFAULT '',
  value1 TEXT NOT NULL DEFAULT '', value2 TEXT NOT NULL DEFAULT '', value3 TEXT NOT NULL DEFAULT '',
  sub1 TEXT NOT NULL DEFAULT '', sub2 TEXT NOT NULL DEFAULT '', sub3 TEXT NOT NULL DEFAULT ''
);

INSERT INTO tb_free_1_1 (categoryNo, value1, sub1) VALUES (1, '猫', 'neko');
INSERT INTO tb_free_1_1 (categoryNo, value1, sub1) VALUES (1, '犬', 'inu');
INSERT INTO tb_free_1_1 (categoryNo, value1, sub1) VALUES (1, '桜', 'sakura');

INSERT INTO tb_free_1_2 (categoryNo, value1, sub1) VALUES (1, '学校', 'gakkou');
INSERT INTO tb_free_1_2 (categoryNo, value1, sub1) VALUES (1, '友達', 'tomodachi');
INSERT INTO tb_free_1_2 (categoryNo, value1, sub1) VALUES (1, '生徒会', 'seitokai');

INSERT INTO tb_free_2_1 (categoryNo, value1, sub1) VALUES (2, 'おはようございます', 'ohayougozaimasu');
INSERT INTO tb_free_2_1 (categoryNo, value1, sub1) VALUES (2, '放課後', 'houkago');
INSERT INTO tb_free_2_1 (categoryNo, value1, sub1) VALUES (2, '図書室', 'toshoshitsu');

INSERT INTO tb_free_2_2 (categoryNo, value1, sub1) VALUES (2, '夏休み', 'natsuyasumi');
INSERT INTO tb_free_2_2 (categoryNo, value1, sub1) VALUES (2, '花火', 'hanabi');
INSERT INTO tb_free_2_2 (categoryNo, value1, sub1) VALUES (2, '金魚すくい', 'kingyosukui');

INSERT INTO tb_score_1 (categoryNo, value1, sub1) VALUES (1, '朝', 'asa');
INSERT INTO tb_score_1 (categoryNo, value1, sub1) VALUES (1, '昼', 'hiru');
INSERT INTO tb_score_1 (categoryNo, value1, sub1) VALUES (1, '夜', 'yoru');
INSERT INTO tb_score_1 (categoryNo, value1, sub1) VALUES (1, '星', 'hoshi');
INSERT INTO tb_score_1 (categoryNo, value1, sub1) VALUES (1, '月', 'tsuki');
