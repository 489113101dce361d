-- Stand-in for the store program's database that DbScan reads: the database, a user for the
-- tests, and the three tables with only the columns that DbScan's two queries name.
-- test.sh loads it into MariaDB as root.
CREATE DATABASE IF NOT EXISTS scan CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'scan'@'localhost' IDENTIFIED BY 'scan';
GRANT ALL PRIVILEGES ON scan.* TO 'scan'@'localhost';
USE scan;

CREATE TABLE IF NOT EXISTS dokument (
    id INT PRIMARY KEY,
    dowod VARCHAR(10),
    dowodnr VARCHAR(20),
    data DATE,
    datz DATE,
    kwota DECIMAL(14,2),
    formapl VARCHAR(2)
);

CREATE TABLE IF NOT EXISTS obroty (
    idd INT,
    data DATE,
    ind_typ VARCHAR(2),
    przych DECIMAL(14,3),
    rozch DECIMAL(14,3),
    rozwart DECIMAL(14,2),
    ind_mat INT,
    vat VARCHAR(2)
);

CREATE TABLE IF NOT EXISTS sltowarow (
    ind_mat INT PRIMARY KEY,
    nazw_mat VARCHAR(80),
    grupa VARCHAR(20),
    jm VARCHAR(10),
    sww VARCHAR(20),
    pasek VARCHAR(20)
);
