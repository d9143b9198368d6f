-- Sample language pack 'en': two books (8 and 9), two themebooks, search words, one stop word.
-- The tables come from schema.sql. Dates are stored as ticks, as sqlite-net does with storeDateTimeAsTicks.
PRAGMA user_version = 1;
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0373', 'The first light', 'The light comes to everyone who looks for it.__Keep the light in your heart.>_The messenger', 611308512000000000, '0374', '', 1); -- 1938-03-01
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0374', 'Morning peace', 'Peace begins in the morning.__Give **peace** to your day.>_The messenger', 611314560000000000, '0375', '0373', 1); -- 1938-03-08
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0375', 'Light and peace', 'Where light is, peace follows.__The heart knows the **light and the peace** of home.>_The messenger', 611320608000000000, '0376', '0374', 1); -- 1938-03-15
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0376', 'The open door', 'The door stands open.__Walk through it with a quiet step.>_The messenger', 611326656000000000, '0377', '0375', 1); -- 1938-03-22
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0377', 'A new book', 'A new book begins here.__Read on with patience.>_The messenger', 611336160000000000, '0378', '0376', 2); -- 1938-04-02
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0378', 'The quiet heart', 'The quiet heart hears the light.__**Listen** and wait.>_The messenger', 611342208000000000, '0379', '0377', 2); -- 1938-04-09
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0379', 'Evening rest', 'Rest in the evening, and let the heart be still.__Tomorrow is another day.>_The messenger', 611352576000000000, '0380', '0378', 2); -- 1938-04-21
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0380', 'The long road', 'The road is long, yet every step is a step home.__Do not fear the distance.>_The messenger', 611362944000000000, '', '0379', 2); -- 1938-05-03
INSERT INTO books (bookid, bdfrom, bdto, bddatefrom, bddateto) VALUES ('8', '0323', '0376', 611308512000000000, 611326656000000000); -- 1938-03-01 to 1938-03-22
INSERT INTO books (bookid, bdfrom, bdto, bddatefrom, bddateto) VALUES ('9', '0377', '0442', 611336160000000000, 611362944000000000); -- 1938-04-02 to 1938-05-03
INSERT INTO translator (uid, translator_id, translator_name) VALUES (1, '1', 'Anna Example');
INSERT INTO translator (uid, translator_id, translator_name) VALUES (2, '2', 'Ben Sample');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('LIGHT', '037303750378');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('PEACE', '03740375');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('HEART', '0373037503780379');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('ROAD', '0380');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('DOOR', '0376');
INSERT INTO stopwords (Word) VALUES ('AND');
INSERT INTO themebooks (HeftNr, Titel, Subtitle) VALUES ('1', 'Light', 'Messages about the light');
INSERT INTO themebooks (HeftNr, Titel, Subtitle) VALUES ('2', 'Peace', '');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 0, 'Beginnings');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0373');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0375');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 0, 'Paths');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0378');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0380');
INSERT INTO themebook_elements (tid, type, value) VALUES (2, 0, 'Rest');
INSERT INTO themebook_elements (tid, type, value) VALUES (2, 1, '0374');
INSERT INTO themebook_elements (tid, type, value) VALUES (2, 1, '0379');
