-- Stand-in for the phone app's backup database: the plainest bookmarks table that the imports write into.
CREATE TABLE bookmarks (_id INTEGER PRIMARY KEY, title TEXT, url TEXT, visits INTEGER, date INTEGER, created INTEGER, description TEXT, bookmark INTEGER, favicon BLOB);
