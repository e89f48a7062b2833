-- The example store's database: goods, two of them priced below zero for the repair rule.
CREATE DATABASE IF NOT EXISTS checkstore;
CREATE USER IF NOT EXISTS 'check'@'%' IDENTIFIED BY 'check';
GRANT ALL ON checkstore.* TO 'check'@'%';
USE checkstore;
DROP TABLE IF EXISTS t_goods;
CREATE TABLE t_goods (id INT PRIMARY KEY, name VARCHAR(50), price DECIMAL(10,2));
INSERT INTO t_goods VALUES (1, 'apple', 3.50), (2, 'pear', -1.00), (3, 'milk', -2.50), (4, 'bread', 4.00);
