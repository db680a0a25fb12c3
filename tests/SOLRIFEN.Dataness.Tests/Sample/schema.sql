DROP VIEW IF EXISTS gen_customer_orders;
DROP TABLE IF EXISTS gen_orders;
DROP TABLE IF EXISTS gen_customers;

CREATE TABLE gen_customers (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(50) NOT NULL,
    email VARCHAR(100) NULL,
    credit DECIMAL(10,2) NOT NULL DEFAULT 0,
    birth_date DATE NULL,
    is_active BIT(1) NOT NULL DEFAULT b'1',
    password_hash VARCHAR(64) NULL,
    password_salt VARCHAR(32) NULL,
    internal_note VARCHAR(200) NULL,
    created_at DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE gen_orders (
    order_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    customer_id INT NOT NULL,
    reference VARCHAR(20) NOT NULL,
    amount INT NOT NULL,
    status TINYINT NOT NULL DEFAULT 0,
    internal_code VARCHAR(10) NULL
);

CREATE VIEW gen_customer_orders AS
    SELECT c.id AS customer_id, c.name, o.order_id, o.amount, o.status
    FROM gen_customers c JOIN gen_orders o ON o.customer_id = c.id;
