-- Sample language pack 'de': three books (8, 9 and 10, which has no messages yet), two themebooks, search words, one stop word.
-- The tables come from schema.sql. Dates are stored as ticks, as sqlite-net does with storeDateTimeAsTicks.
PRAGMA user_version = 1;
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0373', 'Das erste Licht', 'Das Licht kommt zu jedem, der es sucht.__Bewahre das Licht in deinem Herzen.>_Der Bote', 611308512000000000, '0374', '', 1); -- 1938-03-01
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0374', 'Morgenfriede', 'Der Friede beginnt am Morgen.__Schenke deinem Tag **Frieden**.>_Der Bote', 611314560000000000, '0375', '0373', 1); -- 1938-03-08
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0375', 'Licht und Friede', 'Wo Licht ist, folgt der Friede.__Das Herz kennt **Licht und Frieden** der Heimat.>_Der Bote', 611320608000000000, '0376', '0374', 1); -- 1938-03-15
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0376', 'Die offene Tür', 'Die Tür steht offen.__Geh mit leisem Schritt hindurch.>_Der Bote', 611326656000000000, '0377', '0375', 1); -- 1938-03-22
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0377', 'Ein neues Buch', 'Hier beginnt ein neues Buch.__Lies in Geduld weiter.>_Der Bote', 611336160000000000, '0378', '0376', 2); -- 1938-04-02
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0378', 'Das stille Herz', 'Das stille Herz hört das Licht.__**Lausche** und warte.>_Der Bote', 611342208000000000, '0379', '0377', 2); -- 1938-04-09
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0379', 'Abendruhe', 'Ruhe am Abend, und lass das Herz still sein.__Morgen ist ein neuer Tag.>_Der Bote', 611352576000000000, '0380', '0378', 2); -- 1938-04-21
INSERT INTO proclamations (bdnr, title, proclamation, created, bdnrnext, bdnrprev, translator_id) VALUES ('0380', 'Der lange Weg', 'Der Weg ist lang, doch jeder Schritt führt heim.__Fürchte die Ferne nicht.>_Der Bote', 611362944000000000, '', '0379', 2); -- 1938-05-03
INSERT INTO books (bookid, bdfrom, bdto, bddatefrom, bddateto) VALUES ('8', '0323', '0376', 611308512000000000, 611326656000000000); -- 1938-03-01 to 1938-03-22
INSERT INTO books (bookid, bdfrom, bdto, bddatefrom, bddateto) VALUES ('9', '0377', '0442', 611336160000000000, 611362944000000000); -- 1938-04-02 to 1938-05-03
INSERT INTO books (bookid, bdfrom, bdto, bddatefrom, bddateto) VALUES ('10', '0443', '0495', 611368992000000000, 611399232000000000); -- 1938-05-10 to 1938-06-14, none of its messages translated yet
INSERT INTO translator (uid, translator_id, translator_name) VALUES (1, '1', 'Anna Beispiel');
INSERT INTO translator (uid, translator_id, translator_name) VALUES (2, '2', 'Bernd Muster');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('LICHT', '037303750378');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('FRIEDE', '03740375');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('HERZ', '0373037503780379');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('WEG', '0380');
INSERT INTO searchwords (Word, Bdnrs) VALUES ('TÜR', '0376');
INSERT INTO stopwords (Word) VALUES ('UND');
INSERT INTO themebooks (HeftNr, Titel, Subtitle) VALUES ('1', 'Licht', 'Botschaften vom Licht');
INSERT INTO themebooks (HeftNr, Titel, Subtitle) VALUES ('2', 'Friede', '');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 0, 'Anfänge');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0373');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0375');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 0, 'Wege');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0378');
INSERT INTO themebook_elements (tid, type, value) VALUES (1, 1, '0380');
INSERT INTO themebook_elements (tid, type, value) VALUES (2, 0, 'Ruhe');
INSERT INTO themebook_elements (tid, type, value) VALUES (2, 1, '0374');
INSERT INTO themebook_elements (tid, type, value) VALUES (2, 1, '0379');
