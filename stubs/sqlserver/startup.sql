-- Replacement for the company's SQL Server (not the real one): schema of the RALNEZOStartup
-- catalog (SQLite), applied when the stand-in first opens it. Only what the app reads:
-- the tenant lookup by client ID (companies of applicationid 33 or 101).
CREATE TABLE TBLCOMPANY(
  companyid INTEGER,
  CLIENTID TEXT COLLATE NOCASE,
  COMPANYCODE TEXT COLLATE NOCASE,   -- the company's catalog name (Initial Catalog)
  COMPANYNAME TEXT COLLATE NOCASE,
  applicationid INTEGER              -- 33: passwords as ASCII codes; 101: TripleDES
);
