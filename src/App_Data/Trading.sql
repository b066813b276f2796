CREATE TABLE ScripMaster (TokenNo INTEGER, SegId INTEGER, Symbol TEXT, Series TEXT, InstrumentName TEXT, ExpiryDate TEXT,
    StrikePrice TEXT, OptionType TEXT, MarketLot TEXT, PriceTick TEXT, DecimalLocator TEXT, PRIMARY KEY (TokenNo, SegId));
CREATE TABLE Profiles (ProfileId INTEGER PRIMARY KEY, ProfileName TEXT NOT NULL, UserCode TEXT NOT NULL, UNIQUE (UserCode, ProfileName));
CREATE TABLE ProfileScrips (ProfileId INTEGER, TokenNo INTEGER, SegId INTEGER);

INSERT INTO ScripMaster VALUES
(22, 1, 'ACC', 'EQ', 'EQUITY', '', '', '', '1', '5', '100'),
(1594, 1, 'INFY', 'EQ', 'EQUITY', '', '', '', '1', '5', '100'),
(1333, 1, 'HDFCBANK', 'EQ', 'EQUITY', '', '', '', '1', '5', '100'),
(4963, 1, 'ICICIBANK', 'EQ', 'EQUITY', '', '', '', '1', '5', '100'),
(3045, 1, 'SBIN', 'EQ', 'EQUITY', '', '', '', '1', '5', '100'),
(35001, 2, 'NIFTY', '', 'FUTIDX', '30DEC2026', '', '', '50', '5', '100'),
(35002, 2, 'NIFTY', '', 'OPTIDX', '30DEC2026', '24000', 'CE', '50', '5', '100'),
(1, 3, 'USDINR', '', 'FUTCUR', '29DEC2026', '', '', '1000', '25', '10000'),
(2, 3, 'EURINR', '', 'FUTCUR', '29DEC2026', '', '', '1000', '25', '10000'),
(3, 4, 'GOLD', '', 'FUTCOM', '05FEB2027', '', '', '100', '100', '100'),
(4, 4, 'SILVER', '', 'FUTCOM', '05MAR2027', '', '', '30', '100', '100'),
(11, 6, 'GS2033', 'GS', 'BOND', '', '', '', '1', '1', '100'),
(12, 6, 'TBILL91', 'TB', 'BILL', '', '', '', '1', '1', '100');

INSERT INTO Profiles VALUES (100, 'Default', 'U1'), (101, 'Banks', 'U1'), (102, 'Metals', 'U1'), (103, 'Bonds', 'U1'), (104, 'Full', 'U1');
INSERT INTO ProfileScrips VALUES (100, 22, 1), (100, 1594, 1), (100, 35001, 2), (101, 1333, 1), (101, 4963, 1),
(102, 3, 4), (102, 4, 4), (103, 11, 6), (104, 22, 1), (104, 1594, 1), (104, 1333, 1), (104, 3045, 1);
