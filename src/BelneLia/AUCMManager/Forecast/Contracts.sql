-- Schema of the contract database; times are text 'yyyy-MM-dd HH:mm:ss'.
CREATE TABLE Contract (
    ID TEXT PRIMARY KEY,
    Legend TEXT,
    StartTime TEXT,
    EndTime TEXT,
    TakeOrPay REAL,
    Maximum REAL
);

CREATE TABLE Forecast (
    ContractID TEXT,
    Time TEXT,
    Amount REAL
);
