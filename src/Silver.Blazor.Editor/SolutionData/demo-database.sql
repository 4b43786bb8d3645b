-- The demo database of SolutionData/demo-solution.json (MariaDB). Safe to run again.
-- Load as root: mariadb < demo-database.sql
-- The solution maps Customer, CustomerAddress and Product. Customer.Phone is not a property yet,
-- and the Invoice table is not mapped yet.

CREATE DATABASE IF NOT EXISTS silver_demo CHARACTER SET utf8mb4;

CREATE USER IF NOT EXISTS 'silver'@'localhost' IDENTIFIED BY 'silver';
CREATE USER IF NOT EXISTS 'silver'@'127.0.0.1' IDENTIFIED BY 'silver';
GRANT ALL PRIVILEGES ON silver_demo.* TO 'silver'@'localhost';
GRANT ALL PRIVILEGES ON silver_demo.* TO 'silver'@'127.0.0.1';
FLUSH PRIVILEGES;

USE silver_demo;

CREATE TABLE IF NOT EXISTS Customer (
    Id INT NOT NULL AUTO_INCREMENT,
    Name VARCHAR(100) NOT NULL,
    Email VARCHAR(200) NULL,
    Phone VARCHAR(50) NULL,
    CreatedOn DATETIME NOT NULL,
    PRIMARY KEY (Id)
);

CREATE TABLE IF NOT EXISTS CustomerAddress (
    Id INT NOT NULL AUTO_INCREMENT,
    CustomerId INT NOT NULL,
    Street VARCHAR(200) NULL,
    City VARCHAR(100) NULL,
    PostalCode VARCHAR(20) NULL,
    PRIMARY KEY (Id),
    FOREIGN KEY (CustomerId) REFERENCES Customer (Id)
);

CREATE TABLE IF NOT EXISTS Product (
    Id INT NOT NULL AUTO_INCREMENT,
    Name VARCHAR(100) NOT NULL,
    Price FLOAT NULL,
    Description VARCHAR(2000) NULL,
    PRIMARY KEY (Id)
);

CREATE TABLE IF NOT EXISTS Invoice (
    Id INT NOT NULL AUTO_INCREMENT,
    CustomerId INT NOT NULL,
    Total FLOAT NOT NULL,
    IssuedOn DATE NOT NULL,
    PRIMARY KEY (Id),
    FOREIGN KEY (CustomerId) REFERENCES Customer (Id)
);

INSERT IGNORE INTO Customer (Id, Name, Email, Phone, CreatedOn) VALUES
    (1, 'Ada Meyer', 'ada@example.com', '+49 30 1234567', '2024-01-15 09:30:00'),
    (2, 'Ben Osei', 'ben@example.com', NULL, '2024-02-03 14:10:00');

INSERT IGNORE INTO CustomerAddress (Id, CustomerId, Street, City, PostalCode) VALUES
    (1, 1, 'Lindenstrasse 5', 'Berlin', '10969'),
    (2, 2, '12 Harbour Road', 'Accra', 'GA-100');

INSERT IGNORE INTO Product (Id, Name, Price, Description) VALUES
    (1, 'Desk lamp', 39.9, 'A small lamp with a warm light.'),
    (2, 'Notebook', 4.5, NULL);

INSERT IGNORE INTO Invoice (Id, CustomerId, Total, IssuedOn) VALUES
    (1, 1, 44.4, '2024-03-01');
