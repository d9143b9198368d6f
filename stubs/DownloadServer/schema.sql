-- The tables of a language pack, as the app's entity classes map them (sqlite-net).
CREATE TABLE proclamations (uid INTEGER PRIMARY KEY AUTOINCREMENT, bdnr VARCHAR(5), title VARCHAR(255), proclamation VARCHAR(65535), created BIGINT, bdnrnext VARCHAR, bdnrprev VARCHAR, translator_id INTEGER);
CREATE INDEX proclamations_bdnr ON proclamations (bdnr);
CREATE TABLE books (uid INTEGER PRIMARY KEY AUTOINCREMENT, bookid VARCHAR, bdfrom VARCHAR, bdto VARCHAR, bddatefrom BIGINT, bddateto BIGINT);
CREATE TABLE translator (uid INTEGER PRIMARY KEY AUTOINCREMENT, translator_id VARCHAR, translator_name VARCHAR);
CREATE TABLE searchwords (uid INTEGER PRIMARY KEY AUTOINCREMENT, Word VARCHAR, Bdnrs VARCHAR);
CREATE TABLE stopwords (uid INTEGER PRIMARY KEY AUTOINCREMENT, Word VARCHAR);
CREATE TABLE themebooks (uid INTEGER PRIMARY KEY AUTOINCREMENT, HeftNr VARCHAR, Titel VARCHAR, Subtitle VARCHAR);
CREATE TABLE themebook_elements (uid INTEGER PRIMARY KEY AUTOINCREMENT, tid INTEGER, type INTEGER, value VARCHAR);
