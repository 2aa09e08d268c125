// One browser test a job, against the site as ./start serves it, on a database made afresh.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const fs = require('node:fs');
const net = require('node:net');
const path = require('node:path');
const { chromium } = require('playwright-core');

const root = path.join(__dirname, '..');
let site, browser, url;

before(async () => {
    fs.rmSync(path.join(root, 'src/App_Data/Northwind.db'), { force: true });
    const port = await new Promise(resolve => {
        const server = net.createServer().listen(0, '127.0.0.1', () => {
            const { port } = server.address();
            server.close(() => resolve(port));
        });
    });
    site = spawn(path.join(root, 'start'), { env: { ...process.env, PORT: port }, stdio: ['ignore', 'ignore', 'inherit'] });
    url = `http://127.0.0.1:${port}/Default.aspx`;
    for (let i = 0; i < 240 && !(await fetch(url).then(response => response.ok, () => false)); i++)
        await new Promise(resolve => setTimeout(resolve, 500));
    browser = await chromium.launch({
        executablePath: '/usr/bin/chromium',
        args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync'],
    });
});

after(async () => {
    await browser?.close();
    site.kill();
});

// A page in a fresh browser context, so its new session reads the database.
async function open() {
    const page = await (await browser.newContext()).newPage();
    await page.goto(url);
    return page;
}

const values = page => page.locator('#RadGrid1 input').evaluateAll(inputs => inputs.map(input => input.value));

async function addRow(page, row = 3) {
    await page.click('input[value="Add row"]');
    await page.waitForSelector(`#RadGrid1_r${row}_EmployeeID`);
}

async function edit(page, id, text) {
    await page.dblclick(id);
    await page.keyboard.type(text);
}

async function save(page) {
    const dialog = page.waitForEvent('dialog');
    await page.click('input[value="Save"]');
    const alert = await dialog;
    await alert.accept();
    assert.strictEqual(alert.message(), 'The database was successfully updates');
}

test('shows the seed rows in text boxes, EmployeeID read-only', async () => {
    const page = await open();
    const shown = await values(page);
    assert.strictEqual(shown.length, 3 * 11);
    assert.deepStrictEqual(shown.slice(0, 3), ['1', 'Marsh', 'Ada']);
    assert.ok(await page.locator('#RadGrid1_r0_EmployeeID').evaluate(input => input.readOnly));
});

test('a click selects a cell, an arrow moves it, a double-click and typing change a cell', async () => {
    const page = await open();
    await page.click('#RadGrid1_r0_LastName');
    await page.keyboard.press('ArrowRight');
    assert.ok(await page.locator('#RadGrid1_r0_FirstName').evaluate(input => input.classList.contains('selected')));
    await edit(page, '#RadGrid1_r1_City', 'Boston');
    assert.strictEqual(await page.inputValue('#RadGrid1_r1_City'), 'Boston');
});

test('"Add row" adds a blank row at the end', async () => {
    const page = await open();
    await addRow(page);
    assert.deepStrictEqual((await values(page)).slice(3 * 11), ['4', '', '', '', '', '', '', '', '', '', '']);
});

test('Down on the last row adds a row and selects its cell', async () => {
    const page = await open();
    await page.click('#RadGrid1_r2_Title');
    await page.keyboard.press('ArrowDown');
    await page.waitForSelector('#RadGrid1_r3_Title.selected');
    // The command's argument reaches the startup script as a string, quotes and all.
    const errors = [];
    page.on('pageerror', error => errors.push(error));
    await page.evaluate(() => fireCommand('InsertNewRow', "it's"));
    await page.waitForSelector('#RadGrid1_r4_EmployeeID');
    await page.waitForLoadState();
    assert.deepStrictEqual(errors, []);
    await page.waitForSelector('.selected');
});

test('"Save" stores an edit and a new row', async () => {
    const page = await open();
    await addRow(page);
    await edit(page, '#RadGrid1_r3_LastName', 'Newman');
    await edit(page, '#RadGrid1_r1_City', 'Boston');
    await save(page);
    const saved = await values(await open());
    assert.deepStrictEqual([saved.length, saved[11 + 6], saved[3 * 11 + 1]], [4 * 11, 'Boston', 'Newman']);
});

test('a Save with no new rows inserts none and still stores the edit', async () => {
    const page = await open();
    await edit(page, '#RadGrid1_r0_City', 'York');
    await save(page);
    const saved = await values(await open());
    assert.deepStrictEqual([saved.length, saved[6]], [4 * 11, 'York']);
});

test('"Save" after another user saved a new row keeps both rows', async () => {
    const page = await open(), other = await open();
    await addRow(other, 4);
    await edit(other, '#RadGrid1_r4_LastName', 'Bell');
    await save(other);
    await addRow(page, 4);
    await edit(page, '#RadGrid1_r4_LastName', 'Newman');
    await save(page);
    const saved = await values(await open());
    assert.deepStrictEqual([saved.length, saved[4 * 11 + 1], saved[5 * 11 + 1]], [6 * 11, 'Bell', 'Newman']);
});
